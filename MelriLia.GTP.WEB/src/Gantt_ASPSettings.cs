/*
 * Wraps a Gantt in a designer component that also acts as a one-slot IContainer and links itself
 * to a Gantt_ASP. The constructor creates the Gantt with this object as its argument and passes it
 * to WrapGantt. WrapGantt puts the grid and the time-item area into logical drawing state and
 * switches collision detection off and to synchronous mode. Setting Gantt_ASP calls
 * SetGantt_ASPSettings on it, so the two objects refer to each other. Dispose disposes the Gantt
 * and drops the Gantt_ASP reference.
 */
using System;
using System.ComponentModel;

namespace MelriLia.GTP.WEB
{
    [System.Drawing.ToolboxBitmap(typeof(Gantt_ASPSettings), "MelriLia.GTP.WEB.Gantt_ASPSettings.bmp")]
    public class Gantt_ASPSettings : Component, IContainer
    {
        public ComponentCollection Components
        {
            get { return componentCollection; }
        }

        /// <summary>
        /// Replaces the whole collection with one holding only c, so an earlier component is no
        /// longer listed.
        /// </summary>
        public void Add(IComponent c)
        {
            this.componentCollection= new ComponentCollection(new IComponent[] { c });
        }

        /// <summary>
        /// Works like Add(c); the name s is not stored.
        /// </summary>
        public void Add(IComponent c, String s)
        {
			this.componentCollection= new ComponentCollection(new IComponent[] { c });
        }

        public void Remove(IComponent component)
        {
            // The collection holds only the component added last, so removing empties it.
            componentCollection = new ComponentCollection(new IComponent[0]);
        }

        private ComponentCollection componentCollection = new ComponentCollection(new IComponent[0]);

		private Gantt_ASP gantt_ASP;
        private Gantt gantt;
        private bool disposed = false;


        public Gantt_ASPSettings() : base()
        {
			WrapGantt (new Gantt(this));
		}


        public void WrapGantt(Gantt aGantt)
        {
            gantt = aGantt;
			// Runs the setter again, so a Gantt_ASP already attached is linked to this object
			// again; in the constructor it is still null and nothing happens.
			Gantt_ASP= Gantt_ASP;

			if (gantt!=null)
			{
		        gantt.Grid.EnterLogicalDrawingState();
				gantt.TimeItemArea.EnterLogicalDrawingState();
            	gantt.TurnOffAllCollisionDetect = true;
	            gantt.CollisionDetectionSyncron = true;
			}
        }

        /// <summary>
        /// Only a call with disposing true releases the Gantt; the finalizer's false call reaches
        /// only the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
                if (disposing)
                {
                    if (gantt != null)
                    {
                        gantt.Dispose(); gantt = null;
                    }

					if (gantt_ASP != null)
                    {
						gantt_ASP = null;
                    }
                }

            base.Dispose(disposing);
            disposed = true;
        }

        ~Gantt_ASPSettings()
        {
            Dispose(false);
        }



        #region "properties"

        /// <summary>
        /// Hidden keeps the designer from writing out the Gantt_ASP link.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Gantt_ASP Gantt_ASP
        {
            get
            {
                return gantt_ASP;
            }
            set
            {
				gantt_ASP=value;
				if (gantt_ASP!=null)
					gantt_ASP.SetGantt_ASPSettings(this);
            }
        }

        /// <summary>
        /// Content makes the designer write out the Gantt's own properties, since this property has
        /// no setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Gantt Gantt
        {
            get
            {
                return gantt;
            }
        }

        #endregion
    }
}
