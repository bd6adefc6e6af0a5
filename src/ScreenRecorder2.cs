/*
 * Records up to maxFrames camera frames and then writes them out as numbered PNG files. Start
 * sizes the buffers from the camera's pixel size and fixes Time.captureFramerate, so game time
 * advances by a fixed step for each rendered frame however slow the capture is. Each OnRenderImage
 * call copies the frame's raw pixel bytes into frameQueue. When the limit is reached, the capture
 * rate is released and EncodeAndSave drains the queue to disk, then disables the component. Start
 * must run first; the initialized flag blocks capture until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace com.lantavik {
	[RequireComponent (typeof(Camera))]
	public class ScreenRecorder2 : MonoBehaviour
	{
		[Header("Disable the script and enable it when you're ready to record")]
		public string folder = "ScreenshotFolder";
		public int frameRate = 30;

		public int maxFrames = 150;
		public bool transparentBackground = true;

		/// <summary>
		/// capturedFrames counts frames read in OnRenderImage, and savedFrames counts frames
		/// written; savedFrames is also the number in each file name.
		/// </summary>
		private int capturedFrames = 0;
		private int savedFrames = 0;

		private RenderTexture tempRenderTexture;
		private Texture2D tempTexture2D;
		private Texture2D tempTexture2DOut;
		private int screenWidth;
		private int screenHeight;
		private Camera camera;
		private Queue<byte[]> frameQueue;
		private bool initialized = false;
		private bool captureStarted = false;
		private bool captureCompleted = false;

		void Start ()
		{
			camera = GetComponent<Camera>();

			// The clear background keeps alpha in the ARGB32 textures, so empty areas come out
			// transparent in the PNGs.
			if(transparentBackground) {
				camera.backgroundColor = Color.clear;
			}

			screenWidth = camera.pixelWidth;
			screenHeight = camera.pixelHeight;


			tempRenderTexture = new RenderTexture (screenWidth, screenHeight, 0);
			tempTexture2D = new Texture2D (screenWidth, screenHeight, TextureFormat.ARGB32, false);
			tempTexture2DOut = new Texture2D (screenWidth, screenHeight, TextureFormat.ARGB32, false);

			Application.targetFrameRate = frameRate;
			// With a frameRate of 30, each rendered frame advances game time by 1/30 s, so no
			// frames are skipped while readback is slow.
			Time.captureFramerate = frameRate;

			frameQueue = new Queue<byte[]>();

			// The path is relative to the working directory, and nothing fails if the folder
			// already exists.
			System.IO.Directory.CreateDirectory(folder);

			initialized = true;
		}

		private IEnumerator EncodeAndSave() {
			print("Encode and save started <<<<<<<<<<<<<<<<<<<<<<");

			while(true) {
				if(captureStarted) {
					if (frameQueue.Count > 0) {
						SaveFrame(frameQueue.Dequeue());
						savedFrames++;

						print ("Saved " + savedFrames + " frames. " + frameQueue.Count + " frames pending");

						// throttle down if we're saving a lot of frames
						if(savedFrames % 5 == 0) {
							yield return new WaitForEndOfFrame();
						}
					}
					else {
						print ("Process complete <<<<<<<<<<<<<<<<<<<<<<");
						StopAllCoroutines();
						enabled = false;
						break;
					}
				}
				else {
					yield return new WaitForEndOfFrame();
				}
			}


		}

		private void SaveFrame(byte[] frameData) {
			// SaveFrame runs before savedFrames is incremented, so the first file is 0000shot.png;
			// D04 pads to four digits, so 7 becomes 0007shot.png.
			string filename = string.Format("{0}/{1:D04}shot.png", folder, savedFrames);
			// The bytes come from tempTexture2D, which has the same size and format, so their
			// length matches this texture.
			tempTexture2DOut.LoadRawTextureData(frameData);

			File.WriteAllBytes(filename, tempTexture2DOut.EncodeToPNG());
		}

		void OnRenderImage(RenderTexture source, RenderTexture destination) {

			if (isActiveAndEnabled && initialized) {
				if (capturedFrames < maxFrames){
					captureStarted = true;

					capturedFrames++;
					print ("Captured frame " + capturedFrames + "(" + Time.frameCount + ") at Time " + Time.unscaledTime);

					// Source is copied into tempRenderTexture, which is made active so that
					// ReadPixels reads from it; active is then reset to null.
					Graphics.Blit(source, tempRenderTexture);
					RenderTexture.active = tempRenderTexture;
					tempTexture2D.ReadPixels(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), 0, 0);
					RenderTexture.active = null;
					frameQueue.Enqueue(tempTexture2D.GetRawTextureData());
				}
				else {
					// The captureCompleted flag makes sure the encoder coroutine starts only once,
					// on the first frame past the limit.
					if(!captureCompleted) {
						// set framerate to max to speed up encoding if we're done
						Time.captureFramerate = 0;
						captureCompleted = true;

						StopAllCoroutines();
						StartCoroutine(EncodeAndSave());
					}
				}
			}

			// The frame is always passed through, so the view keeps rendering during capture and
			// after it.
			Graphics.Blit(source, destination);
		}

		void OnDestroy() {
			// The render texture and both textures made in Start go with the recorder.
			Destroy(tempRenderTexture);
			Destroy(tempTexture2D);
			Destroy(tempTexture2DOut);
		}

	}
}
