/*
 * Holds one user row, its id and name, for the users listing.
 */
namespace PumasShare
{
    internal class cUsers
    {
        public int Id { get; }
        public string User { get; }

        public cUsers(int a_id, string a_user)
        {
            Id = a_id;
            User = a_user;
        }
    }
}
