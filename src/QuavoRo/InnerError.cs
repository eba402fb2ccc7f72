/*
 * Inner-error block with no properties, so Json.NET writes it as an empty object.
 */
using Newtonsoft.Json;

namespace QuavoRo
{
    public class InnerError
    {
        public InnerError()
        {
        }
    }
}
