/*
 * Declares seven time item styles, from Square through Image.
 */
using System;

namespace MelriLia.GTP
{
	public enum TimeItemStyle{Square,Span,SpanWithTimeInPoint,User,LineWEnd,Romb,Image}
}
