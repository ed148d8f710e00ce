// Stand-in for the Facebook SDK's delegate and enum types (namespace Facebook) that FB's calls take.
namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod
	{
		GET
	}
}
