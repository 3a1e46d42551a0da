/*
 * Runs one command per process: the first argument picks the command, a guard checks the word
 * count, and the rest go to a single PumasShareBL instance. Listing commands print tab-separated
 * rows. Most changing commands print only ok or refused, but relocate prints nothing. A missing or
 * unknown command, or too few words, prints the usage text. log4net gets its basic configuration
 * before any other work.
 */
using System;
using System.Collections.Generic;
using log4net.Config;

namespace PumasShare
{
    internal class Program
    {
        /// <summary>
        /// Printed by the default branch. RIGHT is passed on as the raw string and is not parsed
        /// here.
        /// </summary>
        private const string usage =
            "usage: PumasShare COMMAND\n" +
            "  users                   list the users\n" +
            "  folders                 list the top-level folders\n" +
            "  adduser USER            add a user\n" +
            "  deluser USER            delete a user that holds no right\n" +
            "  addfolder PATH [subdir] add a folder, or a subfolder\n" +
            "  grant PATH USER RIGHT   give a user a right (a number) on a folder\n" +
            "  revoke PATH USER        take a user's right on a folder away\n" +
            "  relocate OLD NEW        move the folder OLD, and the folders under it, to NEW\n" +
            "  rights PATH             list the users and rights on a folder";

        internal static void Main(string[] args)
        {
            BasicConfigurator.Configure();
            PumasShareBL bl = new PumasShareBL();
            // With no arguments, the empty string matches no case, so the usage is printed.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "users":
                    foreach (cUsers user in bl.GetUsers())
                        Console.WriteLine(user.Id + "\t" + user.User);
                    break;
                case "folders":
                    foreach (cDirectories directory in bl.GetDirectories())
                        Console.WriteLine(directory.Id + "\t" + directory.Path);
                    break;
                // Each guard counts the command word too, so adduser needs two words in all. With
                // fewer, the case is skipped and default runs.
                case "adduser" when args.Length > 1:
                    report(bl.AddUser(args[1]));
                    break;
                case "deluser" when args.Length > 1:
                    report(bl.DelUser(args[1]));
                    break;
                case "addfolder" when args.Length > 1:
                    // Only an exact third word "subdir" passes true. Any other third word, or
                    // none, passes false.
                    report(bl.AddFolder(args[1], args.Length > 2 && args[2] == "subdir"));
                    break;
                case "grant" when args.Length > 3:
                    report(bl.AddUserFolder(args[1], args[2], args[3]));
                    break;
                case "revoke" when args.Length > 2:
                    // The user name is first turned into its id, which is passed on as text.
                    report(bl.DelLink(args[1], bl.getUserId(args[2]).ToString()));
                    break;
                case "relocate" when args.Length > 2:
                    bl.RelocateFolder(args[1], args[2]);
                    break;
                case "rights" when args.Length > 1:
                    List<int> users;
                    List<int> rights;
                    // The two lists are filled in parallel, so the right at index i belongs to the
                    // user id at index i, which the loop turns back into a name.
                    bl.getUsersFolder(bl.getPathId(args[1]).ToString(), out users, out rights);
                    for (int i = 0; i < users.Count; i++)
                        Console.WriteLine(bl.getUser(users[i]) + "\t" + rights[i]);
                    break;
                default:
                    Console.WriteLine(usage);
                    break;
            }
        }

        private static void report(bool a_done)
        {
            Console.WriteLine(a_done ? "ok" : "refused");
        }
    }
}
