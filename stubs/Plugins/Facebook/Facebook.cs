// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the two types src/Facebook names; no member is called and no game file uses Facebook.
namespace Facebook.Unity
{
    public class AccessToken { }

    internal interface IFacebookCallbackHandler { }
}
