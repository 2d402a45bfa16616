/// <summary>
/// Image encodings for camera output: JPG is 0 and PNG is 1.
/// </summary>
public enum AndroidCameraImageFormat {
	JPG = 0,
	PNG = 1
}
