/*
 * Declares an empty MonoBehaviour; attaching it changes nothing at runtime.
 */
using UnityEngine;

public class PuzzlePadder : MonoBehaviour 
{
}
