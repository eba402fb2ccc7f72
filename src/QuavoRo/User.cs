/*
 * User block of the report. The user is marked anonymous, and identifier, email, names and uuid
 * are empty strings, so the report carries no user identity.
 */
namespace QuavoRo
{
    public class User
    {
        public string identifier { get; set; }
        public bool isAnonymous { get; set; }
        public string email { get; set; }
        public string fullName { get; set; }
        public string firstName { get; set; }
        public string uuid { get; set; }
        public User()
        {
            this.identifier = "";
            this.isAnonymous = true;
            this.email = string.Empty;
            this.fullName = string.Empty;
            this.firstName = string.Empty;
            this.uuid = string.Empty;
        }
    }
}
