/*
 * Sets up the arenas placed under this object for a given region. It collects their Arena
 * components, asks the region for one name per arena, puts the region's background texture on the
 * background mesh, and then hands each arena its name and position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArenaController : MonoBehaviour
{
	[ SerializeField ] private DataServer dataServer;
	[ SerializeField ] private GameObject background;
	[ SerializeField ] private bool updateInfo = true;
	[ SerializeField ] private Directories directories;
	[ SerializeField ] private bool runWithoutGraphics;

	private const string mainTextureName = "_MainTex";
	private const string mainSceneName = "MainScene";

	private List<string> arenaNames;
	private List<Arena> arenas;

	public bool UpdateInfo
	{
		get { return updateInfo; }
		set { updateInfo = value; }
	}

	private Coroutine updateRoutine;

	public void Init( Region region )
	{
		arenas = new List<Arena>();
		GetComponentsInChildren<Arena>( arenas );

		arenaNames = region.GetArenaNames( arenas.Count );

		background.GetComponent<MeshRenderer>().materials[ 0 ].SetTexture( mainTextureName, region.BackgroundTexture );

		for( int i = 0; i < arenas.Count; i++ )
		{
			// A null name ends the loop, so the remaining arenas keep their default name and index
			// 0.
			if( arenaNames[ i ] == null )
			{
				break;
			}
			else
			{
				arenas[ i ].Init( arenaNames[ i ], i, this );
			}
		}
	}
}
