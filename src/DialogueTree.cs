/*
 * Keeps an NPC's dialogue entries in one list and offers console routines that list, count and
 * edit them. The user picks an entry's text or priority by its 1-based position. Both editing
 * routines turn that number into a list index by subtracting one and reject positions outside the
 * pool. Listing reads each entry's first condition, so every entry must carry at least one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComplexEncounterSystem
{
    class DialogueTree
    {
        public enum EncounterType
        {
            Simple,
            Linear,
            Branching
        };

        //Where dialogue nodes are stored for use by this dialogue instance
        public List <DialogueNode> DialoguePool = new List <DialogueNode>();

        /// <summary>
        /// Always returns a fresh, empty node; the pool is not consulted.
        /// </summary>
        public DialogueNode ReturnNodeByCondition()
        {
            DialogueNode toReturn = new DialogueNode();
            return toReturn;
        }
        /// <summary>
        /// Prints each entry numbered from 1, followed by its first condition's name and met flag;
        /// an entry with an empty Conditions list would throw here.
        /// </summary>
        public void ListAllDialogueEntries()
        {
            for (int i = 0; i < this.DialoguePool.ToArray().Length; i++)
            {
                Console.WriteLine("Entry#" + (i + 1) + ": " + this.DialoguePool[i].Dialogue);
                DialoguePool[i].Conditions[0].PrintToConsole();
            }


        }
        /// <summary>
        /// Counts entries by copying the list to an array; the result is also the highest valid
        /// 1-based position.
        /// </summary>
        public int GetPoolSize()
        {
            return this.DialoguePool.ToArray().Length;
        }

        /// <summary>
        /// Asks for a 1-based position and replaces that entry's text, e.g. entering 2 with three
        /// entries edits DialoguePool[1]. With an empty pool the range check fails for every input,
        /// so no new text is asked for.
        /// </summary>
        public void EditDialogue()
        {
            int numBoundNodes = GetPoolSize();
            Console.WriteLine("Current number of entries is: " + numBoundNodes);
            Console.WriteLine("Which # entry would you like to edit? Enter a val 1 - " + numBoundNodes);
            string userInput = Console.ReadLine();
            int index = 0;

            if (Int32.TryParse(userInput, out index) && index >= 1 && index <= numBoundNodes)
            {
                
                Console.WriteLine("Enter new dialogue:");
                string newDialogue = Console.ReadLine();
                DialoguePool[index - 1].Dialogue = newDialogue;
            }
            else
            {
                Console.WriteLine("Index number was not a valid numerical value, please try again.");
            }


        }
        /// <summary>
        /// Unlike EditDialogue, keeps asking until the input is a whole number, then checks the
        /// range once and gives up on a bad position instead of asking again.
        /// </summary>
        public void SetPriority()
        {
            bool idUnknown = true;
            int index = 0;

            // The loop ends on any value that parses as an integer; the range is checked after it.
            while (idUnknown)
            {
                Console.WriteLine("What # entry would you like to edit? Enter a val 1 - " + GetPoolSize());
                string userInput = Console.ReadLine();

                if (Int32.TryParse(userInput, out int result))
                {
                    // For example, entering 3 gives position 2.
                    index = result - 1;
                    idUnknown = false;
                }
                else
                {
                    Console.WriteLine("Invalid input, try again.");
                }
            }

            // Rejects positions outside 1 to the pool size, e.g. entering 0 becomes -1 and fails
            // the first test.
            if (index < 0 || index >= GetPoolSize())
            {
                Console.WriteLine("Index number was not a valid numerical value, please try again.");
                return;
            }

            Console.WriteLine("Please enter new priority level: [enter a val of 1 or greater]");
            string newPriority = Console.ReadLine();

            // Any integer that parses is passed to the node, which stores and prints it.
            if (Int32.TryParse(newPriority, out int newPriorityLevel) == false)
            {
                Console.WriteLine("Value could not be converted to a numerical value.");
            }
            else
            {
                DialoguePool[index].UpdatePriorityLevel(newPriorityLevel);
            }
        }

    }
}
