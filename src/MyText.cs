/// <summary>
/// Fixed user-facing status strings, kept as static fields so any class can read them.
/// </summary>
public class MyText {
	public static string DANG_NHAP_THANH_CONG = "Đăng Nhập Thành Công";
	public static string DANG_NHAP_THAT_BAI = "Đăng Nhập Thất Bại";
	public static string DANG_KY_THANH_CONG = "Đăng Ký Thành Công";
	public static string DANG_KY_THAT_BAI = "Đăng Ký Thất Bại";

}
