/// <summary>
/// User details from the server; Point is a string that defaults to "0".
/// </summary>
public class ObjectUserInfo {
	public string Name = "";
	public string Phone = "";
	public string Address = "";
	public string Point = "0";
}
