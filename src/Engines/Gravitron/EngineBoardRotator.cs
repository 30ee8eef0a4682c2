/*
 * Turns a landscape board a quarter turn into portrait and returns it as JSON; boards with at
 * least as many rows as columns are returned unchanged. Every platform's position is remapped, its
 * four runes shift one slot to follow the turn, and the board is solved again.
 */
namespace Engines.Gravitron
{
    public class EngineBoardRotator
    {
        public static string RotateToPortrait()
        {
            if (Engine.gameBoard.rowCount >= Engine.gameBoard.columnCount)
            {
                return Engine.gameBoard.Save(false);
            }

            int swap = Engine.gameBoard.rowCount;
            Engine.gameBoard.rowCount = Engine.gameBoard.columnCount;
            Engine.gameBoard.columnCount = swap;

            for (int i = 0; i < Engine.gameBoard.platforms.Length; i++)
            {
                EnginePlatform p = Engine.gameBoard.platforms[i];
                int temp = p.row;
                p.row = p.column;
                // columnCount already holds the swapped value, which is the old row count. For
                // example, with 5 old rows, old row 1 becomes column 3.
                p.column = Engine.gameBoard.columnCount - 1 - temp;

                // Slot 0 takes the rune from slot 1, slot 1 from slot 2, slot 2 from slot 3, and
                // slot 3 takes the old slot 0.
                int runeSwap = p.runes[0];
                p.runes[0] = p.runes[1];
                p.runes[1] = p.runes[2];
                p.runes[2] = p.runes[3];
                p.runes[3] = runeSwap;
            }

            // The solver is bounded by the length of the solution from before the turn.
            Engine.gameBoard.solution = EngineSolver.SolveBoard(Engine.gameBoard.solution.Count);

            return Engine.gameBoard.Save(false);
        }
    }
}
