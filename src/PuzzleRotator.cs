/*
 * Empty component class: no fields, methods or Unity callbacks are defined.
 */
using UnityEngine;

public class PuzzleRotator : MonoBehaviour 
{
}
