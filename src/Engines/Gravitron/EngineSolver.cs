using System;
using System.Collections.Generic;

namespace Engines.Gravitron
{
	
	public class EngineSolver 
	{
		#region Isolated Private Fields (used for computations)
		private bool 			_complete 	= false;
		private List<EngineMove> _solution 	= new List<EngineMove>();
		#endregion
		#region Public Fields
		public readonly EngineBoard board;
		public 		    bool	enabled	= true;
		#endregion
		#region Controller Fields
		public int maxSearchDepth = -1;
		#endregion
		#region Constructors
		public EngineSolver(EngineBoard gameBoard)
		{
			board = new EngineBoard (gameBoard);
		}
		#endregion
		#region Property Accessors
		public bool Complete
		{
			get { return _complete; }
		}
		
		public List<EngineMove>  Solution 
		{
			get { return _solution; }
		}
		#endregion
		#region Local Methods
		List<EngineMove> LegalMoves()
		{
			List<EngineMove> possibleMoves = new List<EngineMove>();
			
			// Player's potential pawn moves
			EnginePlatform p = board.PlayersPlatform;
			for (int i = 0; i < board.platforms.Length; i++)
			{
				EnginePlatform plat = board.platforms[i];
				if (Math.Abs(plat.row - p.row) + Math.Abs(plat.column - p.column) == 1) // Move the player if platform adjacent and available
				{
					possibleMoves.Add(new EnginePawnMove(board,plat.index));
				}
				
				// Move platform horizontally
				for (int c = plat.range[0]; c <= plat.range[1]; c++)
				{
					if (c != plat.column)
					{
						possibleMoves.Add(new EnginePlatformMove(board, plat.index, plat.row, c));
					}
				}
				
				// Move platform vertically
				for (int r = plat.range[2]; r <= plat.range[3]; r++)
				{
					if (r != plat.row)
					{
						possibleMoves.Add(new EnginePlatformMove(board,plat.index, r, plat.column));
					}
				}
			}			
			return possibleMoves;
		}
		
		#endregion
		#region Public Interface
		// Solve as straight-forward breath first search with cache
		public void Solve()
		{
			// Already solved, don't waste more time...
			if (_complete || !enabled)
			{
				return;
			}
			
			// We pre-load the first board state, or run simulated moves upon saved states
			// Our solution and associated explored is held per this key
			Dictionary<string,List<EngineMove>> explored = new Dictionary<string, List<EngineMove>>();
			
			// Board States we haven't fully explored yet at this depth, but will in future
			List<string> toExplore = new List<string>();
			
			// Board States that we have discovered, but need to put on toExplore for later once we exhaust current board states
			List<string> nextDepth = new List<string>();
			
			// Get the first board state and add it
			string key = board.Save(true);
			toExplore.Add(key);
			explored.Add(key, new List<EngineMove>());
			
			// Track how many levels down we've gone
			int depth = 0;
			
			while (toExplore.Count > 0 && (depth < maxSearchDepth || maxSearchDepth == -1) && enabled)
			{	
				// Reset our board state
				board.Load(toExplore[0], true);

				// Get current list of moves for this board state
				List<EngineMove> currentMoves = explored[toExplore[0]];
				
				// Remove this board state, it will now be fully explored
				toExplore.RemoveAt(0);
				
				// Get player's moves at this point
				List<EngineMove> legalMoves = LegalMoves();
				
				// Try each move and see if it's cached
				for (int m = 0; m < legalMoves.Count; m++)
				{
					if (!enabled)
					{
						break;
					}
					
					EngineMove aMove = legalMoves[m];
					
					// Always try each move BEFORE checking cache
					aMove.ExecuteMove(board);
					
					// We need the key after executing the move
					key = board.Save(true);
					
					// Check cache
					if (!explored.ContainsKey(key))
					{	
						// New board state, build our list of moves to same from original and adding this legal move
						List<EngineMove> newMoves = new List<EngineMove>(currentMoves);
						newMoves.Add(aMove);
						
						// Check for winning condition
						if (board.player.platformIndex == board.goal.platformIndex)
						{
							// Solution found
							_solution = newMoves;					
						    toExplore.Clear();
							nextDepth.Clear();
							break;
						}
						
						// Add a new board state with path to it taken
						explored.Add(key, newMoves);
						
						// Add new board state to toExplore
						nextDepth.Add(key);
					}
					
					// Don't actually change board, undo this move
					aMove.UndoMove(board);
				}
				
				// If we've exhausted board states, add the ones to explore next, go one depth level deeper
				if (toExplore.Count == 0)
				{
					depth ++;
					toExplore = nextDepth;
					nextDepth = new List<string>();
				}			
			}
			
			// Indicate we're finished searching
			_complete = true;
		}
		
		public static List<EngineMove> SolveBoard (int depth)
		{
			EngineSolver solver = new EngineSolver (Engine.gameBoard);
			solver.maxSearchDepth = depth;
			solver.Solve ();
			return solver.Solution;
		}
		
		#endregion
	}
}
