/*
 * Declares two collection event kinds: insert and delete.
 */
namespace MelriLia.GTP
{
	public enum CollectionEventKind{insert,delete}
}
