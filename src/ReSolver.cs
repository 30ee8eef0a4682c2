/*
 * Defines an empty component; it holds no state and runs no code.
 */
using UnityEngine;

public class ReSolver : MonoBehaviour 
{
}
