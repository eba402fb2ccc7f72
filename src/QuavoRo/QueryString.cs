/*
 * Query-string block of the report; its q value starts empty.
 */
namespace QuavoRo
{
    public class QueryString
    {
        public string q { get; set; }
        public QueryString()
        {
            q = "";
        }
    }
}
