using System.Collections.Generic;

namespace ObscuredType
{
    /// <summary>
    /// A JSON array built up for a request field (LitJson writes it as an array).
    /// </summary>
    public class JsonArrayObject : List<object>
    {
    }
}
