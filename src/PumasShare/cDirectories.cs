/*
 * Holds one folder row, its id and path, for the folders listing.
 */
namespace PumasShare
{
    internal class cDirectories
    {
        public int Id { get; }
        public string Path { get; }

        public cDirectories(int a_id, string a_path)
        {
            Id = a_id;
            Path = a_path;
        }
    }
}
