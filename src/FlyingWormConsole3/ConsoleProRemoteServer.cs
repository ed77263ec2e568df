/*
 * A MonoBehaviour stub that keeps port and NAT-punch settings but only logs, on Awake, that the
 * remote server is disabled.
 */
using UnityEngine;


#pragma warning disable

namespace FlyingWormConsole3 {
	public class ConsoleProRemoteServer : MonoBehaviour {


		public bool useNATPunch = false;
		public int port = 51000;


		public void Awake () {
			UnityEngine.Debug.Log("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
		}

		
	}
}
