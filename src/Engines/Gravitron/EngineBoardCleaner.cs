/*
 * Simplifies the current engine board without changing its solution, by brute force. It tries to
 * remove each platform other than the player's and the goal's, then clears every rune slot one at
 * a time, re-solving the board after each change. A change is kept when the new solution has the
 * same length and each move is similar to the original move at that step. Otherwise the board is
 * reloaded from cleanSave, which undoes just that one change. It works on the shared
 * Engine.gameBoard and returns the final board as saved JSON.
 */
using System.Collections.Generic;

namespace Engines.Gravitron
{
    class EngineBoardCleaner
    {
        public static string cleanSave;
        public static string startSave;
        public static List<EngineMove> startSolution;
        public static System.Random random = new System.Random();

        public static string CleanPuzzle(int cleanPercent)
        {
            // Reuses a solution already stored on the board; otherwise it solves up to the
            // generator's move limit and stores the result on the board.
            if (Engine.gameBoard.solution != null && Engine.gameBoard.solution.Count > 0)
            {
                startSolution = Engine.gameBoard.solution;
            }
            else
            {
                Engine.gameBoard.solution = startSolution = EngineSolver.SolveBoard(EngineBoardGenerator.maximumMoveCount);
            }
            // An empty solution means the solver found none within the limit, and the board is
            // returned unchanged.
            if (startSolution.Count == 0)
            {
                System.Console.WriteLine("Can't clean an unsolvable board");
                return Engine.gameBoard.Save(false);
            }

            // cleanSave holds the last accepted state and is the rollback point for Check.
            startSave = Engine.gameBoard.Save(false);
            cleanSave = startSave;

            // remove platforms
            for (int i = Engine.gameBoard.platforms.Length -1; i >= 0; i--)
            {
                // The loop runs from the last index down, so an accepted removal only shifts
                // indices that have already been visited. A rejected removal restores the full
                // array, so the next lower index is still valid.
                if (i == Engine.gameBoard.player.platformIndex || i == Engine.gameBoard.goal.platformIndex)
                {
                    continue;
                }
                RemovePlatform(i);
            }

            // remove runes
            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                // Each slot is zeroed and checked on its own, so a rune survives only when
                // clearing it alone would change the solution.
                for (int j = 0; j < 4; j++)
                {
                    RemoveRune(i, j);
                }
            }

            string result = Engine.gameBoard.Save(false);
            return result;
        }

        private static void RemovePlatform(int index)
        {
            // The player's and goal's platform objects are captured before renumbering so that
            // their new indices can be read back afterwards.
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
                // Renumbering keeps each platform's index equal to its array slot, which the
                // player and goal lookups depend on.
                newPlatforms[i].index = i;
            }
            Engine.gameBoard.platforms = newPlatforms;
            Engine.gameBoard.player.platformIndex = p.index;
            Engine.gameBoard.goal.platformIndex = g.index;

            Check();
        }

        private static void RemoveRune(int platformIndex, int runeIndex)
        {
            EnginePlatform pl = Engine.gameBoard.platforms[platformIndex];
            pl.runes[runeIndex] = 0;
            Check();
        }

        private static void Check()
        {
            // The solver is limited to the original solution length, and the check compares move
            // by move using IsSimilar.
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
                // Reverts the board to the last accepted state.
                Engine.gameBoard.Load(cleanSave, false);
            }
        }
    }
}
