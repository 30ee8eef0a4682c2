/*
 * Builds a random puzzle on the shared Engine.gameBoard and keeps changing it until the solver
 * needs at least minimumMoveCount moves. GenerateBoard picks a board size with no more columns
 * than rows and places platforms with random runes on distinct tiles. It puts the player on
 * platform 0 and the goal on platform 1. It then loops: apply one weighted random modification and
 * re-solve up to maximumMoveCount. The loop stops on success, after maximumAttempts tries, or
 * after maxSeconds. occupiedLocations records the tiles in use so that MovePlatform never puts two
 * platforms on the same tile. The other public statics pass board loading, saving and smart
 * cleaning through to the engine.
 */
using System.Collections.Generic;

namespace Engines.Gravitron
{
    public class EngineBoardGenerator
    {
        public static int minimumMoveCount = 9;
        public static int maximumMoveCount = 30;
        public static int maximumAttempts = 1000;
        public static int maxSeconds = 3600;
        public static int minBoardSize = 5;
        public static int maxBoardSize = 10;
        public static int minPlatforms = 4;
        private static List<int> occupiedLocations = new List<int>();
        private static System.Random random = new System.Random();
        /// <summary>
        /// Relative weights for rune values 0 to 4. Value 0 has weight 100 out of 190, so about 53%
        /// of slots come out as 0, which the cleaners treat as an empty slot.
        /// </summary>
        private static int[] runeWeights = new int[] { 100, 50, 25, 10, 5 };
        /// <summary>
        /// Weights for the ModifyPuzzle cases in order: move platform, change runes, move pawn,
        /// move goal, add platform.
        /// </summary>
        private static int[] modWeights = new int[] { 100, 50, 25, 10, 5 };

        private static int MaxPlatforms
        {
            // With the defaults this is min(5 * 10 / 2, 10) = min(25, 10) = 10. It depends on the
            // size limits, not on the size actually chosen.
            get { return System.Math.Min(minBoardSize * maxBoardSize / 2, 10); }
        }
        private static int TileCount
        {
            // The board dimensions must be set before MovePlatform uses this value.
            get { return Engine.gameBoard.rowCount * Engine.gameBoard.columnCount; }
        }

        public static void CreateRandomBoard()
        {
            GenerateBoard();
        }

        public static void Abort()
        {

        }

        public static int MoveCount()
        {
            // Reads the solution stored by the last solve; it fails if none has been set.
            return Engine.gameBoard.solution.Count;
        }

        public static void Load(string json)
        {
            Engine.gameBoard.Load(json, false);
        }

        public static string Save()
        {
            return Engine.gameBoard.Save(false);
        }

        public static void Clean()
        {
            EngineBoardSmartCleaner.FullClean();
        }

        private static int WeightedSelection(int[] weights)
        {
            int index = -1;
            int count = weights.Length;
            // Builds running totals; for example, weights {100,50,25,10,5} give
            // {100,150,175,185,190}.
            int sumTotals = 0;
            int[] totals = new int[count];
            for (int i = 0; i < count; i++)
            {
                sumTotals += weights[i];
                totals[i] = sumTotals;
            }
            int rnd = random.Next(0, sumTotals) + 1; // Returns a value that is >= 1 and < (sumTotals + 1), so this will guarantee that index >= 0 but < weights.Length at the end of the function

            for (int i = 0; i < count; i++)
            {
                // The first running total that reaches rnd wins. For example, rnd 120 falls in
                // (100,150], which gives index 1.
                if (totals[i] >= rnd)
                {
                    index = i;
                    break;
                }
            }
            // Stays -1 only when the array is empty or every weight is zero.
            return index;
        }

        public static bool GenerateBoard()
        {
            System.DateTime startTime = System.DateTime.Now;
            // With minPlatforms above MaxPlatforms, the platform count range below would be empty.
            if (minPlatforms > MaxPlatforms)
            {
                System.Console.WriteLine("Minimum platform count is too high for board");
                return false;
            }
            // Columns range from 5 to 10 inclusive, and rows from the column count up to 10, so a
            // board is never wider than it is tall.
            Engine.gameBoard.columnCount = random.Next(minBoardSize, maxBoardSize + 1);
            Engine.gameBoard.rowCount = random.Next(Engine.gameBoard.columnCount, maxBoardSize + 1);
            // Between 4 and 10 platforms with the defaults.
            int platformCount = random.Next(minPlatforms, MaxPlatforms + 1);
            Engine.gameBoard.platforms = new EnginePlatform[platformCount];
            // Cleared so that tiles used by a previous board do not block this one.
            occupiedLocations.Clear();

            for (int i = 0; i < platformCount; i++)
            {
                EnginePlatform p = new EnginePlatform(i);
                MovePlatform(p);
                ChangeRunes(p);
                Engine.gameBoard.platforms[i] = p;
            }

            Engine.gameBoard.player = new EnginePawn();
            // Platforms 0 and 1 differ because there are always at least minPlatforms platforms (4
            // by default).
            Engine.gameBoard.player.platformIndex = 0;
            Engine.gameBoard.goal = new EngineGoal();
            Engine.gameBoard.goal.platformIndex = 1;

            int attempts = 0;
            Engine.gameBoard.solution = EngineSolver.SolveBoard(maximumMoveCount);
            while (Engine.gameBoard.solution.Count < minimumMoveCount && attempts < maximumAttempts)
            {
                // Time is checked only between solves, so a single slow solve can run past
                // maxSeconds.
                if ((System.DateTime.Now - startTime).TotalSeconds > maxSeconds)
                {
                    System.Console.WriteLine("Aborting due to excessive calculation time");
                    break;
                }
                attempts++;

                // make a modification
                ModifyPuzzle();
                Engine.gameBoard.solution = EngineSolver.SolveBoard(maximumMoveCount);
            }

            // On false, Engine.gameBoard still holds the last attempt, whose solution is too
            // short.
            return Engine.gameBoard.solution.Count >= minimumMoveCount;
        }

        private static void ModifyPuzzle()
        {
            // Returns -1 only if every weight is zero; that matches no case and leaves the board
            // unchanged.
            int selectedModification = WeightedSelection(modWeights);
            switch (selectedModification)
            {
                case 0:
                    // move platform
                    MovePlatform(Engine.gameBoard.platforms[random.Next(0, Engine.gameBoard.platforms.Length)]);
                    break;
                case 1:
                    // change runes
                    ChangeRunes(Engine.gameBoard.platforms[random.Next(0, Engine.gameBoard.platforms.Length)]);
                    break;
                case 2:
                    // move pawn
                    MovePawn();
                    break;
                case 3:
                    // move goal
                    MoveGoal();
                    break;
                case 4:
                    // add platform
                    AddPlatform();
                    break;
            }
        }

        private static void AddPlatform()
        {
            // At the cap, this attempt makes no change and only re-solves the same board.
            if (Engine.gameBoard.platforms.Length >= MaxPlatforms)
            {
                return;
            }
            EnginePlatform[] newPlatforms = new EnginePlatform[Engine.gameBoard.platforms.Length + 1];
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                newPlatforms[i] = Engine.gameBoard.platforms[i];
            }
            // The new platform takes the next index, which matches its array slot.
            newPlatforms[Engine.gameBoard.platforms.Length] = new EnginePlatform(Engine.gameBoard.platforms.Length);
            MovePlatform(newPlatforms[Engine.gameBoard.platforms.Length]);
            ChangeRunes(newPlatforms[Engine.gameBoard.platforms.Length]);
            Engine.gameBoard.platforms = newPlatforms;
        }

        private static void MovePlatform(EnginePlatform p)
        {
            bool moved = false;
            while (!moved)
            {
                // Draws again until a free tile comes up. The 10-platform cap on at least 25 tiles
                // means a free tile always exists with the defaults.
                int loc = random.Next(0, TileCount);
                if (occupiedLocations.Contains(loc))
                {
                    continue;
                }

                // The previous tile is freed only once a new one has been found, and only for a
                // platform already on the board; a fresh one holds no tile yet.
                int oldLoc = p.row * Engine.gameBoard.columnCount + p.column;
                if (System.Array.IndexOf(Engine.gameBoard.platforms, p) >= 0 && occupiedLocations.Contains(oldLoc))
                {
                    occupiedLocations.Remove(oldLoc);
                }
                occupiedLocations.Add(loc);

                // Converts the tile number to coordinates; for example, loc 23 with 6 columns
                // gives row 3, column 5.
                p.row = loc / Engine.gameBoard.columnCount;
                p.column = loc % Engine.gameBoard.columnCount;
                moved = true;
            }
        }

        private static void ChangeRunes(EnginePlatform p)
        {
            for (int i = 0; i < 4; i++)
            {
                p.runes[i] = WeightedSelection(runeWeights);
            }
        }

        private static void MovePawn()
        {
            int playerPlatformIndex = Engine.gameBoard.player.platformIndex;
            int goalPlatformIndex = Engine.gameBoard.goal.platformIndex;
            int newPlatformIndex = playerPlatformIndex;
            // Draws again until the index is neither the player's nor the goal's platform, so at
            // least three platforms are needed for the loop to end.
            while (newPlatformIndex == playerPlatformIndex || newPlatformIndex == goalPlatformIndex)
            {
                newPlatformIndex = random.Next(0, Engine.gameBoard.platforms.Length);
            }
            Engine.gameBoard.player.platformIndex = newPlatformIndex;
        }

        private static void MoveGoal()
        {
            int playerPlatformIndex = Engine.gameBoard.player.platformIndex;
            int goalPlatformIndex = Engine.gameBoard.goal.platformIndex;
            int newPlatformIndex = goalPlatformIndex;
            // Same rule as MovePawn, so the goal never lands on the player's platform or stays
            // where it was.
            while (newPlatformIndex == playerPlatformIndex || newPlatformIndex == goalPlatformIndex)
            {
                newPlatformIndex = random.Next(0, Engine.gameBoard.platforms.Length);
            }
            Engine.gameBoard.goal.platformIndex = newPlatformIndex;
        }
    }
}
