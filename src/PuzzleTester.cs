/*
 * A MonoBehaviour shell with no members, so it does nothing when attached.
 */
using UnityEngine;

public class PuzzleTester : MonoBehaviour 
{
}
