// The common base of the IDragAndDrop*Listener interfaces; a DragAndDropListenable hears from the components on
// its object that implement one of them.
namespace inferno {
	public interface IDragAndDropSystemListener {
	}
}
