/*
 * Declares an empty MonoBehaviour in the ShareSDK porter namespace; its Start does nothing.
 */
using UnityEngine;
using System.Diagnostics;
using cn.sharesdk.unity3d;

using Debug = UnityEngine.Debug;

namespace cn.sharesdk.unity3d.sdkporter
{
	public class ManagePlatforms : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{		
		}
	}
}
