// Stand-in for the FoW fog-of-war package (namespace FoW), written for this project. The scripts import the
// namespace (FieldMapEditor.cs, NewMapMenu.cs) but use none of its types, so it holds only the team component
// that marks the namespace; it keeps no state.
using UnityEngine;

namespace FoW
{
    public class FogOfWarTeam : MonoBehaviour { }
}
