// Stand-in for the DevToDev SDK's social network names (global DevToDevSocialNetwork).
public enum DevToDevSocialNetwork
{
	Facebook
}
