/*
 * Empty class holding no state, with only a parameterless constructor.
 */
using UnityEngine;

public class Binding
{
	public Binding ()
	{
	}
}
