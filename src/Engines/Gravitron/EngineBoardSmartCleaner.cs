/*
 * Strips runes and platforms that a board's solution does not need, using rules about board edges
 * and neighbouring platforms rather than trying every slot. FullClean records the board's solution
 * and then repeats cleaning passes until a pass returns the same saved text it started from. Each
 * pass applies three rune rules, checks the solution once, and then removes platforms that have no
 * runes, checking after each removal. Check re-solves the board and accepts the current state into
 * cleanSave only when every move matches the original solution. Otherwise it reloads cleanSave,
 * undoing everything since the last accepted state.
 */
using System.Collections.Generic;

namespace Engines.Gravitron
{
    class EngineBoardSmartCleaner
    {
        public static string cleanSave;
        public static string startSave;
        public static List<EngineMove> startSolution;
        public static System.Random random = new System.Random();

        public static string FullClean()
        {
            // Uses the same solution source as EngineBoardCleaner: a stored solution, or a fresh
            // solve up to the generator's limit.
            if (Engine.gameBoard.solution != null && Engine.gameBoard.solution.Count > 0)
            {
                startSolution = Engine.gameBoard.solution;
            }
            else
            {
                Engine.gameBoard.solution = startSolution = EngineSolver.SolveBoard(EngineBoardGenerator.maximumMoveCount);
            }
            if (startSolution.Count == 0)
            {
                System.Console.WriteLine("Can't clean an unsolvable board");
                return Engine.gameBoard.Save(false);
            }
            // The placeholder differs from any saved board, so the loop body runs at least once;
            // the board as it is now is the first pass's rollback point.
            startSave = "start";
            cleanSave = Engine.gameBoard.Save(false);
            // Stops once a pass leaves the board text exactly as it was before the pass, meaning
            // no rule changed anything.
            while (string.Compare(cleanSave, startSave) != 0)
            {
                startSave = Engine.gameBoard.Save(false);
                cleanSave = CleanPuzzle();
            }
            return cleanSave;
        }

        private static string CleanPuzzle()
        {
            // The rune rules run before platform removal so that platforms whose runes were just
            // cleared are removed in the same pass.
            RemoveEdgeRunes();
            RemoveUnmatchedRunes();
            RemoveStuckRunes();
            Check(true); // this only moves inward, so stuck runes should never cause a problem - but remove platforms could if there weren't other actual problems happening - because of that we'll check and restore a previous state if needed
            RemoveUnusedPlatforms();
            string result = Engine.gameBoard.Save(false);
            return result;
        }

        private static void RemoveEdgeRunes()
        {
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                EnginePlatform p = Engine.gameBoard.platforms[i];
                // As RemoveStuckRunes uses them, slot 0 faces row + 1, slot 1 faces column + 1,
                // slot 2 faces row - 1, and slot 3 faces column - 1. A slot that faces off the
                // board is cleared only when the opposite slot is empty.
                if (p.row == 0)
                {
                    if (p.runes[0] == 0)
                    {
                        p.runes[2] = 0;
                    }
                }
                else if (p.row == Engine.gameBoard.rowCount - 1)
                {
                    if (p.runes[2] == 0)
                    {
                        p.runes[0] = 0;
                    }
                }
                // Columns are tested separately from rows, so a corner platform can lose one rune
                // on each axis.
                if (p.column == 0)
                {
                    if (p.runes[1] == 0)
                    {
                        p.runes[3] = 0;
                    }
                }
                else if (p.column == Engine.gameBoard.columnCount - 1)
                {
                    if (p.runes[3] == 0)
                    {
                        p.runes[1] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// True when the platform has a non-zero rune in any slot other than r; for example, runes
        /// {3,0,0,0} with r = 0 give false.
        /// </summary>
        private static bool PlatformMovesWithoutRune(EnginePlatform p, int r)
        {
            switch (r)
            {
                case 0:
                    return p.runes[1] != 0 || p.runes[2] != 0 || p.runes[3] != 0;
                case 1:
                    return p.runes[0] != 0 || p.runes[2] != 0 || p.runes[3] != 0;
                case 2:
                    return p.runes[0] != 0 || p.runes[1] != 0 || p.runes[3] != 0;
                case 3:
                    return p.runes[0] != 0 || p.runes[1] != 0 || p.runes[2] != 0;
            }
            return false;
        }

        /// <summary>
        /// A linear scan that returns null for an empty tile or a position off the board.
        /// </summary>
        private static EnginePlatform PlatformAtLocation(int column, int row)
        {
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                EnginePlatform p = Engine.gameBoard.platforms[i];
                if (p.column == column && p.row == row)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the slot that holds the platform's only rune, or -1 when the platform has no
        /// runes or more than one.
        /// </summary>
        private static int LoneRuneIndex(EnginePlatform platform)
        {
            if (platform.runes[0] != 0 && platform.runes[1] == 0 && platform.runes[2] == 0 && platform.runes[3] == 0)
            {
                return 0;
            }
            if (platform.runes[0] == 0 && platform.runes[1] != 0 && platform.runes[2] == 0 && platform.runes[3] == 0)
            {
                return 1;
            }
            if (platform.runes[0] == 0 && platform.runes[1] == 0 && platform.runes[2] != 0 && platform.runes[3] == 0)
            {
                return 2;
            }
            if (platform.runes[0] == 0 && platform.runes[1] == 0 && platform.runes[2] == 0 && platform.runes[3] != 0)
            {
                return 3;
            }
            return -1;
        }

        /// <summary>
        /// A platform with a single rune is judged stuck when the platform next to it, in that
        /// rune's direction, holds a different value in the facing slot and has no rune anywhere
        /// else. For example, p {2,0,0,0} with a neighbour at row + 1 holding {0,0,1,0}: 2 differs
        /// from 1 and the neighbour has only slot 2, so p's rune is cleared. With no neighbour, the
        /// rune is kept.
        /// </summary>
        private static void RemoveStuckRunes()
        {
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                EnginePlatform p = Engine.gameBoard.platforms[i];
                int loneRuneIndex = LoneRuneIndex(p);
                if (loneRuneIndex == -1)
                {
                    continue;
                }
                bool stuck = false;
                switch (loneRuneIndex)
                {
                    case 0:
                        EnginePlatform neighbor = PlatformAtLocation(p.column, p.row + 1);
                        if (neighbor != null)
                        {
                            if (p.runes[0] != neighbor.runes[2] && !PlatformMovesWithoutRune(neighbor, 2))
                            {
                                stuck = true;
                            }
                        }
                        break;
                    case 1:
                        neighbor = PlatformAtLocation(p.column + 1, p.row);
                        if (neighbor != null)
                        {
                            if (p.runes[1] != neighbor.runes[3] && !PlatformMovesWithoutRune(neighbor, 3))
                            {
                                stuck = true;
                            }
                        }
                        break;
                    case 2:
                        neighbor = PlatformAtLocation(p.column, p.row - 1);
                        if (neighbor != null)
                        {
                            if (p.runes[2] != neighbor.runes[0] && !PlatformMovesWithoutRune(neighbor, 0))
                            {
                                stuck = true;
                            }
                        }
                        break;
                    case 3:
                        neighbor = PlatformAtLocation(p.column - 1, p.row);
                        if (neighbor != null)
                        {
                            if (p.runes[3] != neighbor.runes[1] && !PlatformMovesWithoutRune(neighbor, 1))
                            {
                                stuck = true;
                            }
                        }
                        break;
                }
                if (stuck)
                {
                    p.runes[loneRuneIndex] = 0;
                }
            }
        }

        /// <summary>
        /// A rune in slot j is kept only if some other platform has the same value in the opposite
        /// slot. In addition, either both platforms share the line of that direction (same column
        /// for slots 0 and 2, same row for slots 1 and 3), or one of them has a rune on the other
        /// axis. Runes are cleared in place, so a rune cleared earlier in the loop can no longer
        /// pair with later ones.
        /// </summary>
        private static void RemoveUnmatchedRunes()
        {
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                EnginePlatform p = Engine.gameBoard.platforms[i];
                for (int j = 0; j < 4; j++)
                {
                    int rune = p.runes[j];
                    if (rune == 0)
                    {
                        continue;
                    }
                    bool paired = false;
                    for (int k = 0; k < Engine.gameBoard.platforms.Length; k++)
                    {
                        if (i == k)
                        {
                            continue;
                        }
                        EnginePlatform n = Engine.gameBoard.platforms[k];
                        switch (j)
                        {
                            case 0:
                                if (rune == n.runes[2])
                                {
                                    if (p.column == n.column)
                                    {
                                        paired = true;
                                    }
                                    else
                                    {
                                        // For example, p at column 2 with slot 0 = 3 and n at
                                        // column 4 with slot 2 = 3 pair only if either platform
                                        // has a non-zero slot 1 or 3.
                                        if (p.runes[1] != 0 || p.runes[3] != 0 || n.runes[1] != 0 || n.runes[3] != 0)
                                        {
                                            paired = true;
                                        }
                                    }
                                }
                                break;
                            case 1:
                                if (rune == n.runes[3])
                                {
                                    if (p.row == n.row)
                                    {
                                        paired = true;
                                    }
                                    else
                                    {
                                        // The same cross-axis test as slot 0, with rows and
                                        // columns swapped.
                                        if (p.runes[0] != 0 || p.runes[2] != 0 || n.runes[0] != 0 || n.runes[2] != 0)
                                        {
                                            paired = true;
                                        }
                                    }
                                }
                                break;
                            case 2:
                                if (rune == n.runes[0])
                                {
                                    if (p.column == n.column)
                                    {
                                        paired = true;
                                    }
                                    else
                                    {
                                        if (p.runes[1] != 0 || p.runes[3] != 0 || n.runes[1] != 0 || n.runes[3] != 0)
                                        {
                                            paired = true;
                                        }
                                    }
                                }
                                break;
                            case 3:
                                if (rune == n.runes[1])
                                {
                                    if (p.row == n.row)
                                    {
                                        paired = true;
                                    }
                                    else
                                    {
                                        if (p.runes[0] != 0 || p.runes[2] != 0 || n.runes[0] != 0 || n.runes[2] != 0)
                                        {
                                            paired = true;
                                        }
                                    }
                                }
                                break;
                        }
                        if (paired)
                        {
                            // Stops at the first platform that pairs.
                            break;
                        }
                    }
                    if (!paired)
                    {
                        p.runes[j] = 0;
                    }
                }
            }
        }

        private static void RemovePlatform(int index)
        {
            // The player's and goal's platforms are captured before renumbering so that their
            // indices can be updated after the shift.
            EnginePlatform p = Engine.gameBoard.PlayersPlatform;
            EnginePlatform g = Engine.gameBoard.GoalsPlatform;
            List<EnginePlatform> platforms = new List<EnginePlatform>();
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                platforms.Add(Engine.gameBoard.platforms[i]);
            }
            platforms.RemoveAt(index);
            EnginePlatform[] newPlatforms = new EnginePlatform[platforms.Count];
            for (int i = 0; i < platforms.Count; i++)
            {
                newPlatforms[i] = platforms[i];
                newPlatforms[i].index = i;
            }
            Engine.gameBoard.platforms = newPlatforms;
            Engine.gameBoard.player.platformIndex = p.index;
            Engine.gameBoard.goal.platformIndex = g.index;

            // A removal that changes the solution is undone without logging.
            Check(false);
        }

        private static void RemoveUnusedPlatforms()
        {
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                // Read afresh on every iteration because each removal renumbers the player's and
                // goal's indices.
                if (Engine.gameBoard.player.platformIndex == i || Engine.gameBoard.goal.platformIndex == i)
                {
                    continue;
                }
                EnginePlatform p = Engine.gameBoard.platforms[i];
                // Only platforms whose four slots are all zero are removed.
                if (p.runes[0] != 0 || p.runes[1] != 0 || p.runes[2] != 0 || p.runes[3] != 0)
                {
                    continue;
                }
                RemovePlatform(i);
            }
        }

        private static void Check(bool logError)
        {
            // The solver is limited to the original length; the state passes only with the same
            // move count and with each move similar to the original at that step.
            List<EngineMove> solution = EngineSolver.SolveBoard(startSolution.Count);
            bool correct = solution.Count == startSolution.Count;
            if (correct)
            {
                for (int i = 0; i < solution.Count; i++)
                {
                    if (!EngineMove.IsSimilar(solution[i], startSolution[i]))
                    {
                        correct = false;
                        break;
                    }
                }
            }
            if (correct)
            {
                // Advances the rollback point, so later failures undo only the changes made after
                // this point.
                cleanSave = Engine.gameBoard.Save(false);
            }
            else
            {
                if (logError)
                {
                    System.Console.WriteLine("ERROR - Rune Removeal caused problem!!!");
                }
                // When called from CleanPuzzle, this reverts all three rune rules of the pass
                // together.
                Engine.gameBoard.Load(cleanSave, false);
            }
        }
    }
}
