/// <summary>
/// Three annotation styles: none is 0, bubble 1 and inline 2.
/// </summary>
public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE   = 0,
	ANNOTATION_BUBBLE = 1,
	ANNOTATION_INLINE = 2,
}
