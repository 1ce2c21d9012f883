/*
 * Declares the seven CellType values, from SingleText through CustomCell.
 */
using System;

namespace MelriLia.GTP
{
	public enum CellType{SingleText,MultiText,BoolCheck,ComboText,TimeDate,TimeSpan,CustomCell }
}
