/*
 * Parameterless delegate invoked for initialization with no arguments or result.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
