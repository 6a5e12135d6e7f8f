/*
 * Saves and loads dialogue entries as plain text lines. The file path is the stored folder string
 * followed directly by the stored file name, with no separator between them. Each entry is written
 * as four lines: its text, its first condition's name, that condition's met flag and its priority.
 * Loading reads all lines back in groups of four and appends new entries to the NPC's pool. Links
 * between entries are not written, so loaded entries have no branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ComplexEncounterSystem
{
    class SaveManager
    {
        /// <summary>
        /// Folder prefix; for example, "saves/" with name "a.txt" gives "saves/a.txt", while
        /// "saves" would give "savesa.txt".
        /// </summary>
        public string path;
        public string name;

        public SaveManager(string filePath, string fileName)
        {
            path = filePath;
            name = fileName;
        }

        /// <summary>
        /// Changes only the folder; the stored file name is kept.
        /// </summary>
        public void SetPath(string filePath)
        {
            path = filePath;
        }


        /// <summary>
        /// Saving with choice 2 replaces the stored name, so later saves with choice 1 use that new
        /// name too.
        /// </summary>
        public void SaveNodesToFile(Npc npc)
        {
            Console.WriteLine("1. Load Default Save\n2.Load Custom Save");
            string userInput = Console.ReadLine();

            if (userInput == "2")
            {
                Console.WriteLine("Enter fileName: ");
                name = Console.ReadLine();
            }
            else
                Console.WriteLine("Using default save path.");


            string newpath = path + name;

            // GetFullPath resolves a relative path against the current directory; only the folder
            // must exist, and the file is created if absent.
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(newpath))))
            {
                Console.WriteLine("Could not find the folder of " + newpath + ", nothing was saved.");
                return;
            }

            // CreateText creates the file or overwrites an existing one, so a save replaces the
            // file's whole contents.
            using (StreamWriter sw = File.CreateText(newpath))
            {
                int i = 0;

                while (i < npc.Tree.DialoguePool.ToArray().Length)
                {
                    // The inner loop writes four lines per entry in a fixed order, which
                    // GetNodesFromFile reads back by position.
                    for (int j = 0; j < 4; j++)
                    {
                        if (j == 0)
                        {
                            sw.WriteLine(npc.Tree.DialoguePool[i].Dialogue);
                        }
                        if (j == 1)
                        {
                            sw.WriteLine(npc.Tree.DialoguePool[i].Conditions[0].Name);

                        }
                        if (j == 2)
                        {
                            // Writes the flag as "True" or "False", which Convert.ToBoolean
                            // accepts on load.
                            sw.WriteLine(Convert.ToString(npc.Tree.DialoguePool[i].Conditions[0].ConditionMet));

                        }
                        if (j == 3)
                        {
                            sw.WriteLine(Convert.ToString(npc.Tree.DialoguePool[i].priorityLevel));
                        }
                    }

                    i++;
                }
                sw.Close();
            }
        }


        /// <summary>
        /// The name typed here is stored, so a later default save writes to the file that was
        /// loaded.
        /// </summary>
        public void GetNodesFromFile(Npc npc)
        {
            // GET A FILE ----------------
            Console.WriteLine("Enter filename: ");
            name = Console.ReadLine();

            // Only the file name is asked for; it is joined onto the path.
            string newpath = path + name;

            // File.Exists returns false for a missing file or a directory, and nothing is loaded
            // then.
            if (!File.Exists(newpath))
            {
                Console.WriteLine("Could not find file " + newpath + ", please try again.");
                return;
            }

            using (StreamReader sr = File.OpenText(newpath))
            {
                string lineBuffer = " "; //Saving each line to this string
                List<string> lines = new List<string>(); //Saving each line to this list

                // Reads the whole file into memory first, echoing each line as it is read.
                while ((lineBuffer = sr.ReadLine()) != null)
                {
                    Console.WriteLine("Reading line: " + lineBuffer);
                    lines.Add(lineBuffer);
                }

                int lineNumber = 0;
                int DialogueNodeIndex = 0;

                // Each pass reads four lines. For example, 8 lines give two entries, but 6 lines
                // make the second pass read past the end of the list and throw.
                while (lineNumber < lines.ToArray().Length - 1)
                {
                    Console.WriteLine("Writing to DialogueNode " + DialogueNodeIndex);

                    DialogueNode newDialogueNode = new DialogueNode();
                    Condition newCondition = new Condition();

                    for (int i = 0; i < 4; i++)
                    {
                        Console.Write("___");
                        if (i == 0)
                            newDialogueNode.Dialogue = lines[lineNumber];
                        if (i == 1)
                            newCondition.Name = lines[lineNumber];
                        if (i == 2)
                        {
                            // Convert.ToBoolean throws a FormatException unless the line is "True"
                            // or "False", ignoring case.
                            newCondition.ConditionMet = Convert.ToBoolean(lines[lineNumber]);
                        }
                        if (i == 3)
                        {
                            // Convert.ToInt32 throws a FormatException on a line that is not a
                            // whole number.
                            newDialogueNode.priorityLevel = Convert.ToInt32(lines[lineNumber]);
                        }

                        lineNumber++;
                    }

                    // Each loaded entry gets exactly one condition, matching the Conditions[0]
                    // reads elsewhere.
                    newDialogueNode.Conditions.Add(newCondition);
                    npc.Tree.DialoguePool.Add(newDialogueNode);

                    DialogueNodeIndex++;
                }
            }

        }
    }
}
