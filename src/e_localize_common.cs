/// <summary>
/// Text ids (CLanguageControl.GetText) of the common messages: 10000000 + the number in the name.
/// </summary>
public enum e_localize_common
{
	str000283_save_complete = 10000283,
	str000284_load_complete = 10000284,
	str000285_exception_app = 10000285,
	str010028_fail_save_load_from_cloud = 10010028,
	str010045_save_is_loaded = 10010045,
}
