// Stand-in for the Facebook SDK's Open Graph action type (global OGActionType), passed (as null) to
// FB.AppRequest.
public class OGActionType
{
}
