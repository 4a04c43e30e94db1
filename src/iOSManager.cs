using UnityEngine;
using System.Runtime.InteropServices;
/// <summary>
/// Help to interact iOS and unity
/// </summary>
public class iOSManager : MonoBehaviour
{

	/// <summary>
	/// Init this instance.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void init_ ();
	/// <summary>
	/// Opens the photo library.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void openPhotoLibrary_ ();

	/// <summary>
	/// The on image picked & cancel image.
	/// Use these to send callback back to iOSManager, this is iOS delegate to unity
	/// </summary>
	[HideInInspector]
	public System.Action<string> OnImagePicked;
	[HideInInspector]
	public System.Action<string> OnImageCancel;


	/// <summary>
	/// The _instance.
	/// </summary>
	static iOSManager _instance;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static iOSManager GetInstance ()
	{
		if (_instance == null) {
			// The first call creates a GameObject named "iOSManager" and initialises the native
			// side once. The object name matters because native callbacks to resultImage and
			// cancelImage are sent to a GameObject by name.
			_instance = new GameObject ("iOSManager").AddComponent<iOSManager> ();
			init_ ();
		}
		return _instance;
	}
	/// <summary>
	/// Galleries the picker open.
	/// </summary>
	public void galleryPickerOpen ()
	{
		openPhotoLibrary_ ();
	}

	/// <summary>
	/// Cameras the picker open.
	/// </summary>
	public void cameraPickerOpen ()
	{
	}

	/// <summary>
	/// Results the image.
	/// </summary>
	/// <param name="ingData">Ing data.</param>
	public void resultImage (string ingData)
	{
		// Throws if no handler is assigned, so set OnImagePicked before opening the picker.
		OnImagePicked (ingData);
	}

	/// <summary>
	/// Cancels the image.
	/// </summary>
	/// <param name="error">Error.</param>
	public void cancelImage (string error)
	{
		// Likewise, OnImageCancel must be assigned before any cancel can arrive.
		OnImageCancel (error);
	}
}
