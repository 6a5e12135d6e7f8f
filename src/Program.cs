/*
 * Runs a console menu that builds, edits, links, saves, loads and plays the dialogue entries of a
 * single NPC. Main creates the NPC and a SaveManager, then calls ViewMenu repeatedly. Each call
 * reads one choice, hands it to a helper, the tree or the save manager, and returns whether the
 * loop should keep running. SetBranches links entries by adding references from one entry's
 * branches list to other pool entries, and PlaySimulation walks those links, or simply the pool
 * order, while marking conditions as met. All state lives in the one Npc object shared by every
 * menu action.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComplexEncounterSystem
{
    class Program
    {
        /// <summary>
        /// PlaySimulation compares its mode prompt with this value to choose the linear walk; the
        /// branching mode is chosen by matching the literal "branch".
        /// </summary>
        const string linearType = "linear";
        const string branchingType = "branching";

        /// <summary>
        /// Repeats until the answer is exactly "no"; each "yes" adds one entry through
        /// Npc.AddDialogueNode, and any other answer is reported and asked again.
        /// </summary>
        static void AddNewDialogueEntry(Npc npc)
        {
            bool shouldKeepOpen = true;

            while (shouldKeepOpen)
            {
                Console.WriteLine("Would you like to add a new entry?");
                string input = Console.ReadLine();

                if (input == "yes")
                {
                    npc.AddDialogueNode();
                }
                else if (input == "no")
                {
                    shouldKeepOpen = false;
                }
                else
                {
                    Console.WriteLine("Sorry, " + input + " is not a valid entry.");
                }
            }
        }

        /// <summary>
        /// Returns the keep-running flag for Main's loop, so the sense is inverted: answering "yes"
        /// returns false and ends the program, and anything else returns true.
        /// </summary>
        public static bool QuitProgram()
        {
            Console.WriteLine("Would you like to quit?");
            string input = Console.ReadLine();
            if (input == "yes")
            {
                return false;
            }
            else
            {
                return true;

            }
        }

        public static void EditDialogue(Npc npc)
        {
            npc.Tree.EditDialogue();
        }

        /// <summary>
        /// Plays the dialogue in one of two modes starting from the first pool entry, changing
        /// ConditionMet flags on the real nodes as it goes. The variable iterator holds the pool
        /// index of the current entry.
        /// </summary>
        public static void PlaySimulation(Npc npc)
        {
            //Options: linear and branching
            int iterator = 0;
            bool isRunning = true;

            // This copies the reference, not the object, so both names point at the same Npc and
            // condition changes made during play remain after the method returns.
            Npc copyNpc = npc;

            // Both modes start by reading DialoguePool[0], so an empty pool must end here.
            if (!npc.Tree.DialoguePool.Any())
            {
                Console.WriteLine("No entries available.");
                return;
            }

            Console.WriteLine("Branch or Linear?");
            string input = Console.ReadLine();

            if (input == "branch")
            {
                Console.WriteLine("Initiating branching narrative!");
                while (isRunning)
                {
                    // Starts at pool entry 0.
                    int numberOfBranches = npc.Tree.DialoguePool[iterator].branches.ToArray().Length;

                    Console.WriteLine(npc.Name + ": " +npc.Tree.DialoguePool[iterator].Dialogue);
                    Console.WriteLine("Number of branches: " + numberOfBranches);
                    Console.WriteLine("Available conditions: ");

                    // Options are numbered from 1, each shown by its branch's first condition
                    // name; a branch node without conditions would throw here.
                    for (int i = 0; i < numberOfBranches; i++)
                    {
                        Console.WriteLine((i + 1) + ": " + npc.Tree.DialoguePool[iterator].branches[i].Conditions[0].Name);
                    }

                    Console.WriteLine("Enter digit of condition you'd like to fulfill:");
                    string inputString = Console.ReadLine();

                    // Accepts only a whole number from 1 to the branch count; for example, with
                    // two branches, 0 or 3 is rejected. An entry with no branches rejects every
                    // input, and the loop then ends just below.
                    if (!Int32.TryParse(inputString, out int inputInt) || inputInt < 1 || inputInt > numberOfBranches)
                    {
                        Console.WriteLine("Invalid input, please try again.");
                    }
                    else
                    {
                        // Marks the chosen branch's first condition met. The flag stays set for
                        // the rest of the session, so that branch counts as unlocked on every
                        // later visit and is written out by a save.
                        npc.Tree.DialoguePool[iterator].branches[inputInt - 1].Conditions[0].ConditionMet = true;
                        Console.WriteLine("Condition set to: " + npc.Tree.DialoguePool[iterator].branches[inputInt - 1].Conditions[0].ConditionMet);
                    }

                    /**
                     * Get all unlocked nodes and find the one with the highest priority, then sets the
                     * simulation to that node and repeats.
                     */
                    List<DialogueNode> availableBranches = npc.Tree.DialoguePool[iterator].GetUnlockedNodes();

                    // Moving depends only on which branches are unlocked, not on this turn's
                    // input, so an invalid answer can still advance if a branch was unlocked
                    // earlier.
                    if (availableBranches.ToArray().Length != 0)
                    {

                        // Returns the unlocked branch with the highest priority, keeping the first
                        // one on a tie; with priorities 2, 3 and 3 the first 3 wins. If no
                        // unlocked branch is above 0, it returns a new placeholder node whose
                        // Dialogue is null.
                        DialogueNode priorityNode = npc.Tree.DialoguePool[iterator].GetHighestPriorityNode();
                        // A null Dialogue marks the placeholder, which has no place in the pool,
                        // so the current entry is kept.
                        if (priorityNode.Dialogue != null)
                        {
                            // Branches hold references to pool entries, so the node is found by reference.
                            if (npc.Tree.DialoguePool.IndexOf(priorityNode) == -1)
                            {
                                // Reached when the chosen node is not an element of the pool; the
                                // current entry is kept and the loop continues.
                                Console.WriteLine("Error: could not find branch in tree.");
                                Console.WriteLine("FindIndex result: " + npc.Tree.DialoguePool.IndexOf(priorityNode));

                            }
                            else
                                iterator = npc.Tree.DialoguePool.IndexOf(priorityNode);
                        }
                        else
                        {
                            Console.WriteLine("Priority node is null");
                        }
                    }



                    // Play ends once the current entry has no outgoing branches; its text is shown
                    // as the closing line, and one more line of input is read before returning.
                    if (npc.Tree.DialoguePool[iterator].branches.ToArray().Length == 0)
                    {
                        isRunning = false;

                        Console.WriteLine(npc.Name + ": " + npc.Tree.DialoguePool[iterator].Dialogue);
                        Console.WriteLine("No new nodes available. Enter any key to quit.");
                        Console.ReadLine();
                    }

                }
                npc = copyNpc;
            }
            else if (input == linearType)
            {
                Console.WriteLine("Initiating linear narrative!");

                // Walks the pool in list order; branches and priorities play no part in this mode.
                while (isRunning)
                {
                    

                    Console.WriteLine(npc.Name + ": " + npc.Tree.DialoguePool[iterator].Dialogue);
                    Console.WriteLine("Current state of condition: ");
                    npc.Tree.DialoguePool[iterator].Conditions[0].PrintToConsole();
                    Console.WriteLine("Complete? yes/no: (Type 'quit' to quit program)");

                    string userInput = Console.ReadLine();

                    // Marks the current entry's condition met and moves to the next index; for
                    // example, with three entries, "yes" on index 2 ends the walk instead.
                    if (userInput == "yes")
                    {
                        npc.Tree.DialoguePool[iterator].Conditions[0].ConditionMet = true;
                        if (iterator < npc.Tree.DialoguePool.ToArray().Length - 1)
                            iterator++;
                        else
                        {
                            Console.WriteLine("Last available dialogue option has been reached. Ending simulation...");
                            isRunning = false;
                        }
                    }
                    else if (userInput != "no" && userInput != "quit")
                    {
                        // Any answer other than yes, no or quit gets this message, while "no"
                        // matches none of the branches and silently repeats the same entry.
                        Console.WriteLine("Condition will remain the same (character will repeat the same dialogue option.");

                    }
                    else if (userInput == "quit")
                        isRunning = false;
                }
            }
            else if (input != linearType && input != "branch")
            {
                // Any other mode answer reports an error and returns to the menu without playing.
                Console.WriteLine("Invalid input (input must be 'branch' or 'linear'); please try again.");
            }

            

        }
        /// <summary>
        /// Passes straight to the tree's priority editor.
        /// </summary>
        public static void UpdateNodePriority(Npc npc)
        {
            npc.Tree.SetPriority();
        }

        /// <summary>
        /// This method is what the developer should use to define a branching narrative.
        /// o:
        /// 1. Connect the first node (default, index 0) to any node in the tree. That node
        /// is now the first element in the linear dialogue chain
        /// 2. Select a new node as the next home node and set a new connected child node (index 1)
        /// h:
        /// home node (index 0)
        /// c:
        /// connected node (index 1)
        /// h->c->h->c->h->c->h->c
        /// <param name="npc"></param>
        /// </summary>

        public static void SetBranches(Npc npc)
        {
            // Works in two phases: while setDefaultNode is true the user must link entry 1 to
            // another entry, and after that a menu allows linking any pair.
            bool shouldLoop = true;
            bool setDefaultNode = true;

            // Counted once; nothing in this method adds or removes pool entries, so it stays valid
            // as the upper bound for 1-based input.
            int totalNumberOfNodes = npc.Tree.DialoguePool.ToArray().Length;
            
            while (shouldLoop)
            {
                // Lists all entries on every pass, including passes in the menu phase.
                npc.Tree.ListAllDialogueEntries();

                if (setDefaultNode)
                {
                    Console.WriteLine("Start by connecting default node (index 1) to 5any other node in the tree (enter val): ");
                    string userInput = Console.ReadLine();

                    if (!Int32.TryParse(userInput, out int result))
                    {
                        Console.WriteLine("Invalid input, please try again.");
                    }
                    else if (result < 1 || result > totalNumberOfNodes)
                    {
                        // Leaves the editor, since a pool of fewer than two entries has no valid answer.
                        Console.WriteLine("Invalid input, please try again.");
                        shouldLoop = false;
                    }
                    else if (result - 1 != 0)
                    {
                        // Adds a reference to the existing pool entry, not a copy, which
                        // PlaySimulation needs in order to find the node again with IndexOf.
                        // Entering 1 matches none of these branches, so the same prompt repeats.
                        npc.Tree.DialoguePool[0].branches.Add(npc.Tree.DialoguePool[result - 1]);
                        setDefaultNode = false;
                    }
                }
                else
                {
                    
                    Console.WriteLine("1. View available nodes by dialogue");
                    Console.WriteLine("2. Connect branches ");
                    Console.WriteLine("3. Quit");

                    // The menu reads a number: 1 lists entries, 2 links a pair and 3 leaves.
                    if (!Int32.TryParse(Console.ReadLine(), out int result))
                    {
                        Console.WriteLine("Invalid input, try again.");
                    }
                    else
                    {
                        if (result == 1)
                        {
                            npc.Tree.ListAllDialogueEntries();
                        }
                        else if (result == 2)
                        {
                            Console.WriteLine("Enter index of home node: ");

                            if (!Int32.TryParse(Console.ReadLine(), out int homeIndex))
                                Console.WriteLine("Invalid input, try again.");
                            else
                            {
                                Console.WriteLine("Enter index of connecting node: ");
                                if (!Int32.TryParse(Console.ReadLine(), out int connectingIndex))
                                    Console.WriteLine("Invalid input, try again.");
                                else if (homeIndex < 1 || homeIndex > totalNumberOfNodes || connectingIndex < 1 || connectingIndex > totalNumberOfNodes)
                                    Console.WriteLine("Invalid input, try again.");
                                else if (connectingIndex != homeIndex)
                                {

                                    // Both indices are 1-based, e.g. home 2 and connecting 3 adds
                                    // DialoguePool[2] to DialoguePool[1].branches. Equal indices
                                    // are skipped without a message, and entering the same pair
                                    // twice adds the branch twice.
                                    npc.Tree.DialoguePool[homeIndex - 1].branches.Add(npc.Tree.DialoguePool[connectingIndex - 1]);
                                }
                            }

                        }
                        else if (result == 3)
                        {
                            // Only option 3 leaves the editor; bad numbers keep the menu open.
                            shouldLoop = false;
                            Console.WriteLine("Quitting branch editor...");
                        }
                        else
                        {
                            Console.WriteLine("Invalid input, try again");
                        }
                    }
                }
                
                

            }



        }

        /// <summary>
        /// Handles one menu choice per call and returns the flag Main uses to keep looping; only
        /// option 7 with a "yes" answer returns false. Choices are matched as exact strings, so "
        /// 1" falls to the default case.
        /// </summary>
        public static bool ViewMenu(Npc npc, SaveManager sm)
        {
            bool shouldKeepLooping = true;
            Console.WriteLine("1. View All Dialogue Entries");
            Console.WriteLine("2. Add a Dialogue Entry");
            Console.WriteLine("3. Edit Dialogue Entry");
            Console.WriteLine("4. Play Simulation");
            Console.WriteLine("5. Load from file");
            Console.WriteLine("6. Save to file");
            Console.WriteLine("7. Quit");
            Console.WriteLine("8. Update Node Priority");
            Console.WriteLine("9. Define branches");

            string userInput = Console.ReadLine();

            switch (userInput)
            {
                case "1":
                    ViewDialogueEntries(npc);
                    break;
                case "2":
                    AddNewDialogueEntry(npc);
                    break;
                case "3":
                    EditDialogue(npc);
                    break;
                case "4":
                    PlaySimulation(npc);
                    break;
                case "5":
                    Console.WriteLine("Would you like to load from file? This will overwrite all unsaved entries. yes/no:");
                    string loadInput = Console.ReadLine();
                    // GetNodesFromFile appends the read entries to the end of the pool; any answer
                    // other than "yes" skips loading.
                    if (loadInput == "yes")
                        sm.GetNodesFromFile(npc);
                    else
                        break;
                    break;
                case "6":
                    // SaveNodesToFile asks its own question about which file name to use.
                    sm.SaveNodesToFile(npc);
                    break;
                case "7":
                    shouldKeepLooping = QuitProgram();
                    break;
                case "8":
                    UpdateNodePriority(npc);
                    break;
                case "9":
                    SetBranches(npc);
                    break;
                default:
                    Console.WriteLine("Invalid input. Please try again.");
                    break;

            }

            return shouldKeepLooping;
        }

        /// <summary>
        /// Checks for an empty pool first, since ListAllDialogueEntries prints nothing in that
        /// case.
        /// </summary>
        public static void ViewDialogueEntries(Npc npc)
        {
            Console.WriteLine("Here are your current entries: ");

            if (npc.Tree.DialoguePool.Any())
                npc.Tree.ListAllDialogueEntries();
            else
                Console.WriteLine("No entries available.");
        }

        /// <summary>
        /// Creates a single NPC and a SaveManager with a default folder and file name. A first
        /// command-line argument replaces only the folder, so it should end with a path separator,
        /// because the file name is appended directly.
        /// </summary>
        public static void Main(string[] args)
        {
            bool shouldKeepLooping = true;
            Npc npc = new Npc();
            npc.Name = "Allicent";
            SaveManager sm = new SaveManager(@"/Users/user/Documents/Programming/", @"testSaveFile.txt");
            if (args.Length > 0)
                sm.SetPath(args[0]);

            while (shouldKeepLooping)
            {
                // ViewMenu returns false only after the user confirms quitting.
                shouldKeepLooping = ViewMenu(npc, sm);
            }
            Console.WriteLine("Goodbye.");
        }
    }
}
