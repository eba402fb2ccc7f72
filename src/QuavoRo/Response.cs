/*
 * Response block of the report; its status code starts at 500.
 */
namespace QuavoRo
{
    public class Response
    {
        public int statusCode { get; set; }
        public Response()
        {
            this.statusCode = 500;
        }
    }
}
