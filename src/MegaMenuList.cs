/*
 * Holds a string array and an index set in the Inspector, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class MegaMenuList : MonoBehaviour
{
	public string[] strings;
	public int index = 0;
}
