/*
 * Passes share and mail calls to one Java object created in the constructor; JSON and log text are
 * first written to fixed file names in Unity's temporary cache folder, and the Java side gets the
 * path.
 */
using System;
using System.IO;
using UnityEngine;

namespace TaldeDex.Internal {
	public class MediaShareAndroid : IMediaSharePlatform {
		AndroidJavaObject javaObj;

		public MediaShareAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaMediaShare");
		}

		public void MailJSON(String json) {
			var jsonFileName = Application.temporaryCachePath + "/gdparams_new.json";
			// A failure deleting the previous file is swallowed; WriteAllText then creates or
			// overwrites it, and its own errors are not caught.
			try {
				File.Delete(jsonFileName);
			} catch (Exception) {
			}
			File.WriteAllText(jsonFileName, json);
			javaObj.Call("MailJSONFile", jsonFileName);
		}

		public void ShareImage(string fileName) {
			javaObj.Call("ShareImage", fileName);
		}

		public void MailIssue(String logText, String screenshot) {
			var txtFilename = Application.temporaryCachePath + "/gamelog.txt";
			try {
				File.Delete(txtFilename);
			} catch (Exception) {
			}
			File.WriteAllText(txtFilename, logText);
			javaObj.Call("MailIssue", txtFilename, screenshot);
		}
	}
}
