/*
 * Keeps a small access-control store in a SQLite file: folders, user names, right values and the
 * links that join them, one links row per folder-user-right triple. The constructor creates the
 * four tables. After that, the public methods look up ids by name or path, insert rows, delete
 * rows and rewrite folder paths. Each data-access helper opens its own connection to the same
 * database file, runs its statement (or two, for the inserts that read back an id) and closes the
 * connection in a finally block, so no connection or transaction is shared between calls. Database
 * errors inside the helpers are logged and swallowed; callers see them only as a -1 count or id,
 * an empty string, an empty list or a false result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using log4net;

namespace PumasShare
{
    /// <summary>
    /// Holds no state besides the static logger, so every instance works against the same database
    /// file and sees the same data.
    /// </summary>
    internal class PumasShareBL
    {
        /// <summary>
        /// Shared by all instances; every caught exception is written here with its full text,
        /// except the 'exists' errors that executeDDL filters out.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger("PumasShareBL");

        /// <summary>
        /// Creating an instance makes sure the schema exists. On a database that already has the
        /// tables, each create statement fails and executeDDL drops that error silently, so
        /// constructing the class repeatedly is harmless. In links, the column order dirId, userId,
        /// rightId matters because getUsersFolder reads columns 1 and 2 by position.
        /// </summary>
        public PumasShareBL()
        {

            // Id is AUTOINCREMENT, so ids start at 1 and only grow; callers treat an id above 0 as
            // found and -1 as not found. Subdir holds the 0 or 1 written by insertPath.
            executeDDL("create table directories (\"Id\" INTEGER DEFAULT '0' NOT NULL PRIMARY KEY AUTOINCREMENT, \"Path\" TEXT, \"Subdir\" INTEGER DEFAULT '0')");
            executeDDL("create table users (\"Id\" INTEGER DEFAULT '0' NOT NULL PRIMARY KEY AUTOINCREMENT, \"User\" TEXT)");
            executeDDL("create table rights (\"Id\" INTEGER DEFAULT '0' NOT NULL PRIMARY KEY AUTOINCREMENT, \"Right\" TEXT)");
            // links has no key or uniqueness constraint; the checkLink call in AddLink is what
            // keeps duplicate triples out.
            executeDDL("create table links (\"dirId\" INTEGER NOT NULL , \"userId\" INTEGER NOT NULL, \"rightId\" INTEGER NOT NULL)");
        }

        #region Data Retreive Functions

        /// <summary>
        /// Returns every users row as a cUsers object. The list is created before the query runs,
        /// so on a database error it comes back empty rather than null.
        /// </summary>
        public List<cUsers> GetUsers()
        {
            List<cUsers> users;
            getUsers(out users);
            return users;
        }

        /// <summary>
        /// Returns only folders stored with Subdir 0, that is, those added through AddFolder with
        /// subdir false; folders flagged as subdirectories are left out. The result is empty on
        /// error, never null.
        /// </summary>
        public List<cDirectories> GetDirectories()
        {
            List<cDirectories> directories;
            getPaths(out directories);
            return directories;
        }

        #endregion

        #region Data Items handling
        /// <summary>
        /// Names are stored uppercased, so adding "abc" after "ABC" returns false as a duplicate.
        /// The result is also false when the insert fails, and true only after a new row is
        /// written.
        /// </summary>
        public bool AddUser(string user)
        {

            // users.User has no unique constraint, so this lookup before the insert is the only
            // thing that stops a second row for the same name.
            if (getUserId(user.ToUpper()) > 0)
                return false;

            if (insertUser(user.ToUpper()) < 0)
                return false;

            return true;
        }

        /// <summary>
        /// Paths are compared exactly as given, with no case folding or separator normalisation, so
        /// "C:\Data" and "c:\data" become two separate folders. Returns false when the path is
        /// already present or the insert fails.
        /// </summary>
        public bool AddFolder(string folder, bool subdir)
        {
            // directories.Path has no unique constraint, so this lookup is what prevents a second
            // row for the same path.
            if (getPathId(folder) > 0)
                return false;

            if (insertPath(folder, subdir) < 0)
                return false;

            return true;

        }

        /// <summary>
        /// Removes every link between the folder at dir and the given user id, whatever the right,
        /// in a single delete. Returns false when the path is unknown or when no row matched.
        /// </summary>
        public bool DelLink(string dir, string userId)
        {
            int dirId = getPathId(dir);
            if (dirId < 0)
                return false;

           
            // deleteLink returns the affected row count, or -1 on error, so only a real deletion
            // counts as success.
            if (deleteLink(dirId.ToString(), userId) > 0)
                return true;

            return false;


        }
        /// <summary>
        /// The ids arrive as strings. Because dirId and userId are INTEGER columns, SQLite applies
        /// numeric affinity to the bound text when comparing, so "5" matches a stored 5. Returns
        /// the number of rows removed, 0 if none matched, or -1 on error.
        /// </summary>
        public int deleteLink(string a_dirId,string a_userId)
        {

            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                // The database file name is relative, so it resolves against the process's current
                // working directory; every helper repeats this same string, so a change here must
                // be made in all of them.
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "delete from \"links\" where \"userId\" = @userId and \"dirId\"=@dirId";
                command.Parameters.AddWithValue("@userId", a_userId);
                command.Parameters.AddWithValue("@dirId", a_dirId);
                retval = command.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                // Dispose and Close run only once a connection object exists. A failure inside
                // Open still reaches this branch, because the object was created before Open ran.
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;

        }
        /// <summary>
        /// Resolves the user name and the folder path to ids, then links them with the right value
        /// exactly as given; the right string is stored as rightId without any lookup in the rights
        /// table. Returns false if either lookup yields -1, or if AddLink refuses a duplicate or
        /// fails.
        /// </summary>
        public bool AddUserFolder(string folder, string user, string right)
        {
            int userId = getUserId(user);
            int folderId = getPathId(folder);
            
            // Both ids must be positive; AUTOINCREMENT ids start at 1, so -1 from a failed lookup
            // is rejected here.
            if (userId > 0 && folderId > 0)
            {
                if (AddLink(folderId.ToString(), userId.ToString(), right))
                    return true;
                else
                    return false;
            }
            else
                return false;

                
        }

        /// <summary>
        /// Refuses only an exact duplicate triple. A link for the same folder and user with a
        /// different right is added as a new row.
        /// </summary>
        public bool AddLink(string folderId, string userId, string rightId)
        {
            
            if (checkLink(folderId, userId, rightId) > 0)
                return false;

            if (insertLink(folderId, userId, rightId) < 0)
                return false;

            return true;
        }
        /// <summary>
        /// Moves a folder and everything stored below it by rewriting the leading part of each
        /// matching Path. Example with oldf "C:\data" and newf "D:\share": the query compares the
        /// first 8 characters (length 7 plus 1) against "C:\data/" and "C:\data\". So "C:\data\x"
        /// matches and becomes "D:\share" + "\x" = "D:\share\x". "C:\database" does not match,
        /// because its eighth character is 'b'.
        /// </summary>
        public void RelocateFolder(string oldf, string newf)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            SQLiteDataReader reader;

            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                // Matching the exact path, or the path followed by a separator, instead of a bare
                // prefix keeps sibling folders that merely share leading characters from being
                // renamed. Both slash styles are accepted because stored paths are not normalised.
                command.CommandText = "select * from \"directories\" where \"Path\" = @old or substr(\"Path\", 1, length(@old) + 1) in (@old || '/', @old || '\\')";
                command.Parameters.AddWithValue("@old", oldf);
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    int id = reader.GetInt32(0);
                    // Id is column 0 and Path column 1, following the table's declared column
                    // order.
                    string path = reader.GetString(1);

                    // Each row's update runs through a fresh command on the same open connection
                    // while the select's reader is still reading.
                    command = new SQLiteCommand();
                    command.Connection = connection;
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = "update \"directories\" set \"Path\"=@path where \"Id\"=@id";
                    // Substring keeps everything after the old prefix, separator included, so the
                    // new path is newf followed by the original remainder. For the exact-match row
                    // the remainder is empty and the path becomes newf itself.
                    command.Parameters.AddWithValue("@path", newf + path.Substring(oldf.Length));
                    command.Parameters.AddWithValue("@id", id);
                    int retval = command.ExecuteNonQuery();
                    // An update that affects anything other than one row is logged, but the loop
                    // continues. The method returns nothing, so the caller cannot tell whether any
                    // row changed.
                    if (retval != 1)
                        logger.Error("Error updating directories: " + command.CommandText);
                }

            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
        }
        /// <summary>
        /// Collects every link of one folder into two parallel lists: Users[i] and Rights[i] come
        /// from the same links row. Returns 1 when at least one row was read, and -1 when none were
        /// or the query failed; in both cases the lists are empty rather than null.
        /// </summary>
        public int getUsersFolder(string a_folderId, out List<int> Users, out List<int> Rights )
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            Users = new List<int>();
            Rights = new List<int>();
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"links\" where \"dirId\" = @dirId";
                command.Parameters.AddWithValue("@dirId", a_folderId);
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Reads by position: column 1 is userId and column 2 is rightId, per the
                    // create statement in the constructor. Reordering that table's columns would
                    // silently swap or misread these values.
                    int userId = reader.GetInt32(1);
                    int rightsId = reader.GetInt32(2);
                    Users.Add(userId);
                    Rights.Add(rightsId);
                    retval = 1;
                }
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }
        /// <summary>
        /// Returns 1 when a row with exactly this folder, user and right exists, otherwise -1,
        /// which is also the result on error. Only the first row is read, since existence is all
        /// that matters.
        /// </summary>
        private int checkLink(string a_folderId, string a_userId, string a_rightId)
		{
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"links\" where \"dirId\" = @dirId and \"userId\" = @userId and \"rightId\" = @rightId";
                command.Parameters.AddWithValue("@dirId", a_folderId);
                command.Parameters.AddWithValue("@userId", a_userId);
                command.Parameters.AddWithValue("@rightId", a_rightId);
                SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    retval = 1;
                }
                reader.Close();
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
			return retval;
		}

        /// <summary>
        /// A user who still appears in any link cannot be deleted, and the call returns false; the
        /// links have to be removed first, for example with DelLink. The delete then goes by name,
        /// and false means no row was removed.
        /// </summary>
        public bool DelUser(string user)
        {
            int userId = getUserId(user);
            if (checkUserLinked(userId.ToString()) > 0)
                return false;

            if (deleteUser(user) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Returns 1 if any links row references the user id, otherwise -1, which is also the
        /// result when the query fails.
        /// </summary>
        public int checkUserLinked(string a_userId)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"links\" where \"userId\" = @userId";
                command.Parameters.AddWithValue("@userId", a_userId);
                SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    retval = 1;
                }
                reader.Close();
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }
        /// <summary>
        /// Deletes by name rather than by id. Uppercasing the argument matches the form AddUser
        /// stores. Column "user" resolves to "User" because SQLite identifiers are
        /// case-insensitive. Returns the rows removed: 0 when the name is unknown, -1 on error.
        /// </summary>
        public int deleteUser(string a_user)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "delete from \"users\" where \"user\" = @user";
                command.Parameters.AddWithValue("@user", a_user.ToUpper());
                retval = command.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;

        }

        /// <summary>
        /// Writes one links row with no duplicate check of its own; AddLink runs checkLink first.
        /// Numeric id strings are stored as integers through the INTEGER column affinity. Returns
        /// the affected row count (normally 1), or -1 on error.
        /// </summary>
        private int insertLink(string a_folderId, string a_userId, string a_rightId)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "insert into \"links\" (\"dirId\",\"userId\",\"rightId\") values(@dirId,@userId,@rightId)";
                command.Parameters.AddWithValue("@dirId", a_folderId);
                command.Parameters.AddWithValue("@userId", a_userId);
                command.Parameters.AddWithValue("@rightId", a_rightId);
                retval = command.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;

        }

        /// <summary>
        /// Finds a folder's id by exact match on the stored path. The match is case-sensitive,
        /// since SQLite compares text with binary collation by default. "Directories" and "path"
        /// still resolve to the directories table and its Path column, because SQLite names are
        /// case-insensitive. Returns -1 when no row matches or on error.
        /// </summary>
        public int getPathId(string a_path)
        {

            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"Directories\" where \"path\" = @path";
                command.Parameters.AddWithValue("@path", a_path);
                SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    retval = reader.GetInt32(0);
                }
                reader.Close();
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }

        /// <summary>
        /// Reverse of getPathId: returns the Path column for an id, or an empty string when the id
        /// is unknown or the query fails, so callers cannot tell those two cases apart.
        /// </summary>
        public string getPath(string Id)
        {

            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            string retval = "";
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"Directories\" where \"Id\" = @id";
                command.Parameters.AddWithValue("@id", Id);
                SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    retval = reader.GetString(1);
                }
                reader.Close();
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }
  

        /// <summary>
        /// Inserts a folder and returns its new id instead of the row count. The Subdir flag is
        /// written into the SQL text as the literal 0 or 1, while the path goes in as a parameter.
        /// </summary>
        private int insertPath(string a_path, bool a_subdir)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                string subdir = "0";
                if (a_subdir)
                    subdir = "1";

                command.CommandText = "insert into \"directories\" (\"Path\",\"Subdir\") values(@path,"+ subdir+")";
                command.Parameters.AddWithValue("@path", a_path);
                retval = command.ExecuteNonQuery();

                // With AUTOINCREMENT, ids only grow, so right after the insert the largest Id in
                // the table is the new row's. If the insert affected no rows, retval keeps that
                // count instead.
                if (retval > 0)
                {
                    command.CommandText = "select max(\"Id\") from \"directories\"";
                    retval = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }

        /// <summary>
        /// Uppercases the name before comparing, matching how AddUser stores it, so callers may
        /// pass any case. A null name throws inside the try, so it is logged and yields -1.
        /// Otherwise returns the Id from column 0, or -1 when the user is absent or the query
        /// fails.
        /// </summary>
        public int getUserId(string a_user)
        {
            
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"Users\" where \"user\" = @user";
                command.Parameters.AddWithValue("@user", a_user.ToUpper());
                SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    retval = reader.GetInt32(0);
                }
                reader.Close();
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }
        /// <summary>
        /// Returns the stored name, uppercase as AddUser wrote it, for an id. The result is an
        /// empty string when no row matches or the query fails. The id is an int, so it is
        /// formatted straight into the SQL text.
        /// </summary>
        public string getUser(int a_userId)
        {

            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            string retval = "";
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"Users\" where \"Id\" = "  + a_userId;
                SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    retval = reader.GetString(1);
                }
                reader.Close();
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }

        /// <summary>
        /// Fills Paths with the id and path of every folder whose Subdir is 0; "==" is SQLite's
        /// alias for equality. The list is created before the query, so it is empty rather than
        /// null on error. GetDirectories reads only the list.
        /// </summary>
        private int getPaths(out List<cDirectories> Paths)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            Paths = new List<cDirectories>();
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"Directories\" where \"Subdir\" == 0";
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    int id = reader.GetInt32(0);
                    string path = reader.GetString(1);
                    Paths.Add(new cDirectories(id, path));
                }
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }

        /// <summary>
        /// Same pattern as getPaths, but over all users with no filter; names come back in their
        /// stored uppercase form.
        /// </summary>
        private int getUsers(out List<cUsers> Users)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            Users = new List<cUsers>();
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "select * from \"Users\"";
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    int id = reader.GetInt32(0);
                    string user = reader.GetString(1);
                    Users.Add(new cUsers(id, user));
                }
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }


        /// <summary>
        /// Inserts the name exactly as passed; AddUser has already uppercased it and checked for
        /// duplicates. Returns the new id read back through max(Id), or the row count or -1 when
        /// the insert fails.
        /// </summary>
        private int insertUser(string a_user)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            int retval = -1;
            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();
                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                command.CommandText = "insert into \"users\" (\"User\") values(@user)";
                command.Parameters.AddWithValue("@user", a_user);
                retval = command.ExecuteNonQuery();

                if (retval > 0)
                {
                    command.CommandText = "select max(\"Id\") from \"users\"";
                    retval = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
            return retval;
        }

        #endregion

        /// <summary>
        /// Runs one schema statement on its own connection. Errors whose message contains "exists",
        /// as SQLite raises for a table that is already there, are ignored so that opening an
        /// established database stays quiet; any other error is logged. Nothing is returned, so the
        /// constructor cannot tell whether a table was created.
        /// </summary>
        private void executeDDL(string tableCmd)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;

            try
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=pumasShareDB.db3;New=True;Compress=True;Synchronous=Off";
                connection.Open();

                command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                command.CommandText = tableCmd;
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                if (!e.Message.Contains("exists"))
                    logger.Error(e.ToString());
            }
            finally
            {
                if (connection != null)
                {
                    command?.Dispose();
                    connection.Close();
                }
            }
        }
    }


}
