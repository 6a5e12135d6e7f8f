/*
 * Represents one NPC with a name, an encounter kind string and a DialogueTree that owns its
 * dialogue entries. AddDialogueNode builds an entry from console input and appends it to the
 * tree's pool. It gives each new entry exactly one condition, which other code reads as
 * Conditions[0]. The conditions list filled by AddCondition is kept apart from the conditions on
 * dialogue entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComplexEncounterSystem
{
    class Npc
    {
        public string encounterType = "linear";
        public string Name { get; set; }
        public string[] Dialogue { get; set; }

        public List <Condition> conditions = new List<Condition>();
        public DialogueTree Tree = new DialogueTree();

        /// <summary>
        /// Stores any string as given, with no check against known kinds.
        /// </summary>
        public void SetEncounterType(string type) 
        { 
            this.encounterType = type;
        }

        public void AddCondition(string conditionName, bool conditionMet)
        {
            Condition newCondition = new Condition();
            newCondition.Name = conditionName;
            newCondition.ConditionMet = conditionMet;
            this.conditions.Add(newCondition);
        }


        public void AddDialogueNode()
        {
            Console.WriteLine("Enter Dialogue here:");
            string userDialogue = Console.ReadLine();

            bool conditionMet = false;

            Console.WriteLine("Enter condition name:");
            string name = Console.ReadLine();

            Console.WriteLine("Has the condition been met? yes/no:");
            string boolString = Console.ReadLine();

            // Only the exact lowercase "yes" sets the condition met; any other answer, including
            // "Yes", leaves it unmet.
            if (boolString == "yes")
                conditionMet = true;
            else
                conditionMet = false;



            DialogueNode newEntry = new DialogueNode();
            newEntry.Dialogue = userDialogue;

            Condition newCondition = new Condition();
            newCondition.Name = name;
            newCondition.ConditionMet = conditionMet;

            newEntry.Conditions.Add(newCondition);

            this.Tree.DialoguePool.Add(newEntry);

            // Reads back the last pool entry, which is the one just added.
            Console.WriteLine("You entered the text: " + this.Tree.DialoguePool[this.Tree.DialoguePool.ToArray().Length - 1].Dialogue);


        }
    }
}
