/*
 * Works out which build variant is running from named marker objects in the scene, and caches the
 * answer in static fields for the rest of the run. Markers are checked in a fixed order and the
 * first one found wins; if none is found, Default is used. GameObject.Find only sees active
 * objects, so a marker must be active when build is first read. Once the answer is cached, markers
 * in later scenes are ignored.
 */
using UnityEngine;

public class Builds : MonoBehaviour
{
	private static bool buildCalculated = false;
	private static Build calculatedBuild;
	public static Build build {
		get {
			if (!buildCalculated) {
			    var obj = GameObject.Find ("Build_iPhoneLite");
			    
			    if (obj != null) {
			        calculatedBuild = Build.iPhoneLite;
			        buildCalculated = true;
			    }
			    
			    if (!buildCalculated) {
			        obj = GameObject.Find ("Build_GooglePlayLite");
			        if (obj != null) {
			            calculatedBuild = Build.GooglePlayLite;
			            buildCalculated = true;
			        }
			    }

			    if (!buildCalculated) {
			        obj = GameObject.Find ("Build_AmazonLite");
			        if (obj != null) {
			            calculatedBuild = Build.AmazonLite;
			            buildCalculated = true;
			        }
			    }
			    
			    if (!buildCalculated) {
			        obj = GameObject.Find ("Build_BarnesNobleLite");
			        if (obj != null) {
			            calculatedBuild = Build.BarnesNobleLite;
			            buildCalculated = true;
			        }
			    }
			    if (!buildCalculated) {
			        calculatedBuild = Build.Default;
			        buildCalculated = true;
			    }

			} 
			return calculatedBuild;
		}
	}
	public const string editorBuildOverrideKey = "editorBuildOverride";
}
