/// <summary>
/// Auto is 0 and is resolved to a concrete language before use in TextUtils.
/// </summary>
public enum EFontData
{
	Auto = 0,
	EN,		// English (US)
	CHS		// Chinese Simplified
}
