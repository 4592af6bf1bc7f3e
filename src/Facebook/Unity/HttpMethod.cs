/*
 * Enumerates three HTTP methods, GET, POST and DELETE, valued 0 to 2.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
