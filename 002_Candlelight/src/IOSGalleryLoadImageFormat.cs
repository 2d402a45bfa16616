/// <summary>
/// Gallery formats: PNG is 0 and JPEG is 1, the reverse of the camera enum's numbering.
/// </summary>
public enum IOSGalleryLoadImageFormat {
	PNG  = 0,
	JPEG = 1
}
