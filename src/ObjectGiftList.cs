/// <summary>
/// One gift record as read from the server's JSON, all strings.
/// </summary>
public class ObjectGiftList {
	public string ID;
	public string Point;
	public string GiftCode;
	public string Code;
	public string Images;
}
