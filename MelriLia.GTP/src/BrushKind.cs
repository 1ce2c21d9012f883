/*
 * Declares five brush kinds: solid, three gradient directions and hatch.
 */
namespace MelriLia.GTP
{
	public enum BrushKind{Solid,GradientHorizontal,GradientVertical,GradientDiagonal,HatchBrush ,};
}
