/// <summary>
/// Request body for an invitation-code check: the code and the device.
/// </summary>
public class ObjectUserInviteCode {
	public string Code;
	public string DeviceId;
}
