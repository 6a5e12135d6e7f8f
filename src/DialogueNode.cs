using System;
using System.Collections.Generic;
using System.Linq;

namespace ComplexEncounterSystem
{
    /// <summary>
    /// This class holds a single node of dialogue along with a list of conditions that must be met
    /// in order to trigger this dialogue
    /// </summary>
    class DialogueNode
    {
        /// <summary>
        /// Every other method reads only Conditions[0], so each node needs at least one condition
        /// or those reads throw.
        /// </summary>
        public List<Condition> Conditions = new List<Condition>();
        public string Dialogue { get; set; }
        /// <summary>
        /// Holds references to nodes in the tree's pool, not copies, so setting a condition through
        /// a branch changes the pool entry too.
        /// </summary>
        public List<DialogueNode> branches = new List<DialogueNode>();
        public bool isConditional = false;
        /// <summary>
        /// Defaults to 1 so a new node outranks the priority-0 placeholder in
        /// GetHighestPriorityNode.
        /// </summary>
        public int priorityLevel = 1;
        
        public void UpdatePriorityLevel(int newPriorityLevel)
        {
            this.priorityLevel = newPriorityLevel;
            Console.WriteLine("New priority level: " + this.priorityLevel);
        }
        /// <summary>
        /// Returns a list of nodes whose conditons have been fulfilled
        /// </summary>
        /// <returns></returns>
        public List<DialogueNode> GetUnlockedNodes()
        {
            List<DialogueNode> availableNodes = new List<DialogueNode>();

            // Only the first condition of each branch is checked; any further conditions never
            // affect unlocking.
            for (int i = 0; i < this.branches.ToArray().Length; i++)
            {
                if (this.branches[i].Conditions[0].ConditionMet == true)
                {
                    availableNodes.Add(this.branches[i]);
                }
            }
            return availableNodes;
        }
        /// <summary>
        /// This method is REALLY important. It:
        /// #1: determines which of all connected nodes has the highest priority level that has
        /// had it's conditions fulfilled
        /// #2: returns the node that will be next
        /// Returns a blank node if no priority node is found
        /// </summary>
        /// <returns></returns>
        public DialogueNode GetHighestPriorityNode()
        {
            // The placeholder starts at priority 0 and has no Dialogue, so callers detect "nothing
            // found" by Dialogue being null.
            DialogueNode priorityNode = new DialogueNode();
            priorityNode.priorityLevel = 0;

            List<DialogueNode> unlockedNodes = new List<DialogueNode>();

            unlockedNodes = GetUnlockedNodes();

            Console.WriteLine("Scanning nodes for highest priority");
            Console.WriteLine("# of unlocked nodes: " + unlockedNodes.ToArray().Length);
            for (int i = 0; i < unlockedNodes.ToArray().Length; i++)
            {
                Console.WriteLine("Current node: " + unlockedNodes[i].ToString());
                // Strict less-than means that on a tie the earliest branch in the list wins, and a
                // branch with priority 0 or below never wins.
                if (priorityNode.priorityLevel < unlockedNodes[i].priorityLevel)
                {
                    priorityNode = unlockedNodes[i];
                }
            }

            return priorityNode;
        }


    }
}
