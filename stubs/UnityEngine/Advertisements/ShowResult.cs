// Stands in for UnityEngine.Advertisements.ShowResult: how an ad ended.
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Finished,
	}
}
