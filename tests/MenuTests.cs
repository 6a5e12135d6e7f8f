/*
 * Tests the console dialogue editor by pointing Console at scripted answers and a captured output,
 * running one menu pass or all of Main, and checking both the printed text and the NPC's dialogue
 * pool afterwards. Typed swaps the process-wide Console streams and leaves them swapped, so the
 * tests share that state. Menu and NpcWith build on Typed, and NpcWith fills a pool through the
 * add menu before a test starts. A last class checks DialogueNode's choice of branch directly.
 */
using System;
using System.IO;
using ComplexEncounterSystem;
using Xunit;

// Every test types its answers into the one shared console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ComplexEncounterSystem.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Fails the test when the program asks for more answers than were given, instead of
        /// letting a menu loop spin on the null that the console returns at its end.
        /// </summary>
        sealed class TypedAnswers : StringReader
        {
            public TypedAnswers(string text) : base(text) { }

            /// <summary>
            /// Only ReadLine is overridden, so a program that read with Read or ReadToEnd would
            /// still see the end of input without failing.
            /// </summary>
            public override string ReadLine() =>
                base.ReadLine() ?? throw new EndOfStreamException("The program asked for more answers than the test typed.");
        }

        /// <summary>
        /// Returns everything the program printed while run executed; an exception from run,
        /// including running out of answers, propagates and fails the test.
        /// </summary>
        static string Typed(Action run, params string[] answers)
        {
            StringWriter output = new StringWriter();
            // Each answer becomes one line, and the trailing newline makes the last answer a full
            // line: answers "1" and "yes" give "1\nyes\n", which yields two reads before the third
            // throws.
            Console.SetIn(new TypedAnswers(string.Join("\n", answers) + "\n"));
            Console.SetOut(output);
            run();
            return output.ToString();
        }

        /// <summary>One pass through the main menu, as each turn of Main's loop makes it.</summary>
        static string Menu(Npc npc, params string[] answers) =>
            Typed(() => Assert.True(Program.ViewMenu(npc, new SaveManager("", ""))), answers);

        /// <summary>Adds entries "Line N" with condition "cN" through menu 2, one per met answer.</summary>
        static Npc NpcWith(params string[] metAnswers)
        {
            Npc npc = new Npc { Name = "Allicent" };
            foreach (string met in metAnswers)
            {
                int n = npc.Tree.GetPoolSize() + 1;
                // The answers are: add menu, confirm adding, dialogue, condition name, whether it
                // is met, then decline adding another.
                Menu(npc, "2", "yes", "Line " + n, "c" + n, met, "no");
            }
            return npc;
        }

        [Fact]
        public void ViewListsEachEntryWithItsConditionOrSaysThereIsNone()
        {
            // An NPC with an empty pool prints the empty message rather than a list.
            Assert.Contains("No entries available.", Menu(new Npc(), "1"));

            string output = Menu(NpcWith("yes"), "1");

            Assert.Contains("Entry#1: Line 1", output);
            Assert.Contains("Condition name: c1", output);
            Assert.Contains("Condition met?: True", output);
        }

        [Fact]
        public void AddTakesEntriesUntilNoAndCountsOnlyLowercaseYesAsMet()
        {
            Npc npc = new Npc();

            // The second "yes" marks metSalvador as met; "maybe" is refused where adding another
            // is asked, the next "yes" goes on, and the capitalised "Yes" leaves hasSlainMonster
            // unmet.
            string output = Menu(npc, "2", "yes", "Hello", "metSalvador", "yes", "maybe", "yes", "Begone", "hasSlainMonster", "Yes", "no");

            Assert.Contains("Sorry, maybe is not a valid entry.", output);
            Assert.Equal(2, npc.Tree.GetPoolSize());
            Assert.Equal("Begone", npc.Tree.DialoguePool[1].Dialogue);
            Assert.Equal("hasSlainMonster", npc.Tree.DialoguePool[1].Conditions[0].Name);
            Assert.True(npc.Tree.DialoguePool[0].Conditions[0].ConditionMet);
            Assert.False(npc.Tree.DialoguePool[1].Conditions[0].ConditionMet);
        }

        [Fact]
        public void EditReplacesTheDialogueOfTheChosenEntry()
        {
            Npc npc = NpcWith("no", "no");

            // Edit indexes are 1-based, so "2" picks the entry at position 1 in the pool.
            Menu(npc, "3", "2", "Changed");

            Assert.Equal("Line 1", npc.Tree.DialoguePool[0].Dialogue);
            Assert.Equal("Changed", npc.Tree.DialoguePool[1].Dialogue);
        }

        [Fact]
        public void MenusRejectAnUnknownChoiceAnEditIndexOutOfRangeAndAnUnknownPlayMode()
        {
            Npc npc = NpcWith("no");

            Assert.Contains("Invalid input. Please try again.", Menu(npc, "x"));
            // With one entry only index 1 is valid, so both 0 and 2 are refused.
            Assert.Contains("Index number was not a valid numerical value", Menu(npc, "3", "0"));
            Assert.Contains("Index number was not a valid numerical value", Menu(npc, "3", "2"));
            Assert.Equal("Line 1", npc.Tree.DialoguePool[0].Dialogue);
            // Play modes are matched case-sensitively, so "Linear" is rejected.
            Assert.Contains("input must be 'branch' or 'linear'", Menu(npc, "4", "Linear"));
        }

        [Fact]
        public void LinearPlayMovesOnOnlyWhenAnEntryIsCompleteAndStopsAtTheLast()
        {
            Assert.Contains("No entries available.", Menu(new Npc(), "4", "linear"));

            Npc npc = NpcWith("no", "no");

            // The test checks only that the unchanged message and the last-entry message appear,
            // and that both conditions end up met.
            string output = Menu(npc, "4", "linear", "yes", "no", "maybe", "yes");

            Assert.Contains("Condition will remain the same", output);
            Assert.Contains("Last available dialogue option has been reached", output);
            Assert.True(npc.Tree.DialoguePool[0].Conditions[0].ConditionMet);
            Assert.True(npc.Tree.DialoguePool[1].Conditions[0].ConditionMet);
        }

        [Fact]
        public void BranchPlayMovesToTheUnlockedBranchOfHighestPriority()
        {
            // Entry 3 is met from the start; fulfilling entry 2 unlocks both branches of entry 1,
            // and entry 3 wins only through the priority that menu 8 gave it.
            Npc npc = NpcWith("no", "no", "yes");
            Menu(npc, "8", "3", "5");
            Menu(npc, "9", "2", "2", "1", "3", "3");

            string output = Menu(npc, "4", "branch", "1", "");

            Assert.Contains("Allicent: Line 3" + Environment.NewLine + "No new nodes available.", output);
        }

        [Fact]
        public void QuitEndsTheProgramOnlyOnYes()
        {
            // Main runs its own loop, so the first "no" must bring the menu back and the second
            // quit must end it.
            string output = Typed(() => Program.Main(new string[0]), "7", "no", "7", "yes");

            // Splitting on the menu's first line gives one more piece than there are occurrences,
            // so a length of 3 means the menu was printed twice.
            Assert.Equal(2, output.Split("1. View All Dialogue Entries").Length - 1);
            Assert.EndsWith("Goodbye." + Environment.NewLine, output);
        }

        [Fact]
        public void UpdatePrioritySetsTheEntrysPriorityAsksAgainForANonNumericEntryAndRefusesOneOutsideThePool()
        {
            Npc npc = NpcWith("no", "no");

            // "two" is refused as an index and asked again; "high" is refused as a priority, which
            // leaves the entry at 1.
            string output = Menu(npc, "8", "two", "2", "high");

            Assert.Contains("Invalid input, try again.", output);
            Assert.Contains("Value could not be converted to a numerical value.", output);
            Assert.Equal(1, npc.Tree.DialoguePool[1].priorityLevel);
            // A pool of two entries rejects index 3.
            Assert.Contains("Index number was not a valid numerical value", Menu(npc, "8", "3"));

            Menu(npc, "8", "2", "7");

            Assert.Equal(7, npc.Tree.DialoguePool[1].priorityLevel);
        }

        [Fact]
        public void DefineBranchesLinksEntryOneThenAnyHomeToAnyOtherEntry()
        {
            Npc npc = NpcWith("no", "no", "no");

            // Linking entry 1 to an entry outside the pool leaves the editor.
            Assert.Contains("Invalid input, please try again.", Menu(npc, "9", "4"));
            Assert.Empty(npc.Tree.DialoguePool[0].branches);

            // A link of an entry to itself is skipped, and so is an index outside the pool.
            string output = Menu(npc, "9", "1", "3", "2", "2", "2", "2", "2", "4", "2", "2", "1", "3");

            Assert.Same(npc.Tree.DialoguePool[2], Assert.Single(npc.Tree.DialoguePool[0].branches));
            Assert.Same(npc.Tree.DialoguePool[0], Assert.Single(npc.Tree.DialoguePool[1].branches));
            Assert.Empty(npc.Tree.DialoguePool[2].branches);
            Assert.Contains("Quitting branch editor...", output);
        }

        [Fact]
        public void SaveWritesEachEntryToTheFolderGivenToMainAndLoadReadsItBack()
        {
            // The trailing separator is needed because file names are appended to the folder by
            // plain concatenation.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            try
            {
                // Two entries are added, Hello met and Begone unmet; entry 2's priority is set to
                // 4, then it is saved with option 1 and the program quits.
                Typed(() => Program.Main(new[] { folder }),
                    "2", "yes", "Hello", "metSalvador", "yes", "yes", "Begone", "hasSlainMonster", "no", "no",
                    "8", "2", "4", "6", "1", "7", "yes");

                string[] saved = File.ReadAllLines(folder + "testSaveFile.txt");
                // Each entry is saved as four lines: dialogue, condition name, whether it is met,
                // and priority.
                Assert.Equal(new[] { "Hello", "metSalvador", "True", "1", "Begone", "hasSlainMonster", "False", "4" }, saved);

                // Saving what was loaded under a custom name writes every field of every entry again.
                Typed(() => Program.Main(new[] { folder }), "5", "yes", "testSaveFile.txt", "6", "2", "custom.txt", "7", "yes");

                // The load read the first file and option 2 saved it under the custom name;
                // identical lines show that every field survived the round trip.
                Assert.Equal(saved, File.ReadAllLines(folder + "custom.txt"));

                // The manager saves where it was made to, and refuses a missing file or folder.
                Typed(() => Program.ViewMenu(new Npc(), new SaveManager(folder, "chosen.txt")), "6", "1");
                Assert.True(File.Exists(folder + "chosen.txt"));
                // Loading a missing file and saving into a missing folder both report the failure
                // through the menu instead of throwing.
                Assert.Contains("Could not find file", Menu(new Npc(), "5", "yes", folder + "missing.txt"));
                Assert.Contains("nothing was saved", Menu(new Npc(), "6", "2", folder + "missing/x.txt"));
            }
            finally
            {
                // Deleting recursively in finally removes the temporary files even when an
                // assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }

    public class DialogueNodeTests
    {
        /// <summary>
        /// Each branch has one condition, and its dialogue and condition name carry the priority so
        /// that failures are readable.
        /// </summary>
        static DialogueNode Branch(int priority, bool met)
        {
            DialogueNode node = new DialogueNode { Dialogue = "priority " + priority, priorityLevel = priority };
            node.Conditions.Add(new Condition { Name = "c" + priority, ConditionMet = met });
            return node;
        }

        [Fact]
        public void HighestPriorityNodeIsTheEarliestOfTheHighestUnlockedBranchesOrABlankNode()
        {
            DialogueNode home = new DialogueNode();
            DialogueNode earliestOfTie = Branch(3, true);
            // The locked priority 9 is ignored and the two unlocked priority 3 branches tie, so
            // the first one added must be returned.
            home.branches.AddRange(new[] { Branch(9, false), Branch(1, true), earliestOfTie, Branch(3, true) });

            Assert.Same(earliestOfTie, home.GetHighestPriorityNode());

            DialogueNode allLocked = new DialogueNode();
            allLocked.branches.Add(Branch(5, false));
            // With no unlocked branch the result is a fresh node, which shows as null dialogue and
            // priority 0.
            DialogueNode blank = allLocked.GetHighestPriorityNode();

            Assert.Null(blank.Dialogue);
            Assert.Equal(0, blank.priorityLevel);
        }
    }
}
