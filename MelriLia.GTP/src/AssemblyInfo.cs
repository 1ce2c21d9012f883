// The web wrapper draws the Gantt through the library's internal layout and drawing members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MelriLia.GTP.WEB")]
