/*
 * Body for creating a blueprint from a name and unit part ids.
 */
using System;

[Serializable]
public class CreatePlayerBlueprintRequest
{
	public string name;
	public int[] unitPartIds;
}
