/*
 * Gives overlapping time items in the same group different lanes by first-fit placement. Callers
 * fill List with TimeDistinctItem objects, then call Start to run the pass on a thread-pool
 * thread, or Run to run it on the calling thread. Either path raises OnCollisionDetectDone when
 * the pass ends unless NeverMind was called. Lanes live in listOfList, which is not cleared here,
 * so they carry over between passes on the same instance.
 */
using System;
using System.Collections ;
using System.Runtime.CompilerServices ;

namespace MelriLia.GTP
{
	/// <summary>
	/// DistinctPosition 0 means no lane was assigned; a set value is the 1-based lane, and
	/// MainOffenderReference then holds the Reference of the item whose overlap caused the move.
	/// </summary>
	public class TimeDistinctItem
	{
		public DateTime Start;
		public DateTime Stop;
		public object Reference;
		public int GroupKey;
		public int DistinctPosition;
		public object MainOffenderReference;
	}

	public class TimeDistinctThread
	{
		/// <summary>
		/// One list per lane, where index j holds the items of lane j + 1.
		/// </summary>
		private ArrayList listOfList = new ArrayList();
		private ArrayList timeDistinctItemList = new ArrayList();

		public TimeDistinctThread()
		{
		}

		public ArrayList List
		{
			get
			{
				return timeDistinctItemList;
			}
		}

		private bool started;

		public bool Started
		{
			get
			{
				return started;
			}
		}

		/// <summary>
		/// Checked before every pair and before the done event; nothing here sets it back to false.
		/// </summary>
		private bool neverMind = false;
		public void NeverMind()
		{
			neverMind = true;
		}

		public delegate void AsyncDelegate();

		public void Start()
		{
			// started is cleared only in CallbackMethod, so the instance can be started again
			// after an asynchronous pass; Run never sets started.
			if (started)
				throw new Exception("Already started");

			started = true;
			// Create thread
			AsyncDelegate conflictloop = new AsyncDelegate(ConflictLoop);
	
			// CallbackMethod runs on the same pool thread after the loop, so the done event is
			// raised there.
			IAsyncResult res = conflictloop.BeginInvoke(new AsyncCallback(CallbackMethod), conflictloop);
		}

		/// <summary>
		/// Runs the pass on the calling thread and raises the done event before it returns.
		/// </summary>
		public void Run()
		{
			if (started)
				throw new Exception("Already started");
			ConflictLoop();
			if (!neverMind)
				if (colDetHandlers != null)
					colDetHandlers(this, new EventArgs());
		}

		EventHandler colDetHandlers;

		public event EventHandler OnCollisionDetectDone
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				colDetHandlers += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				colDetHandlers -= value;
			}
		}

		private void CallbackMethod(IAsyncResult ar)
		{
			AsyncDelegate del = (AsyncDelegate) ar.AsyncState;

			// EndInvoke rethrows an exception from the loop, which leaves started true and skips
			// the done event.
			del.EndInvoke(ar);
			started = false;

			if (!neverMind)
				if (colDetHandlers != null)
					colDetHandlers(this, new EventArgs());
		}


		private void ConflictLoop()
		{
			// Every ordered pair is compared, and an item gets a lane only at its first overlap;
			// e.g. with A 1–3, B 2–4 and C 5–6 in one group, A gets lane 1, B goes to lane 2, and
			// C stays at 0.
			for (int i = 0; i < List.Count; i++)
			{
				for (int j = 0; j < List.Count; j ++)
				{
					if (neverMind)
						return;
					if (i != j)
						if (Conflict((TimeDistinctItem)List[i], (TimeDistinctItem)List[j]))
						{
							if (((TimeDistinctItem)List[i]).DistinctPosition == 0)
							{
								MoveToConflictFreePos((TimeDistinctItem)List[i]);
								((TimeDistinctItem)List[i]).MainOffenderReference = ((TimeDistinctItem)List[j]).Reference;
							}
							if (((TimeDistinctItem)List[j]).DistinctPosition == 0)
							{
								MoveToConflictFreePos((TimeDistinctItem)List[j]);
								((TimeDistinctItem)List[j]).MainOffenderReference = ((TimeDistinctItem)List[i]).Reference;
							}
						}
				}
			}
		}

		private bool Conflict(TimeDistinctItem one, TimeDistinctItem two)
		{
			bool conflict = false;
			if (one.GroupKey == two.GroupKey)
			{
				// The intervals are closed, so an item stopping exactly when another starts counts
				// as an overlap.
				conflict = one.Stop >= two.Start && one.Start <= two.Stop;
			}
			return conflict;
		}

		/// <summary>
		/// Puts the item in the lowest lane where it overlaps nothing, or opens a new lane whose
		/// number is the new lane count.
		/// </summary>
		private void MoveToConflictFreePos(TimeDistinctItem one)
		{
			for (int j = 0; j < listOfList.Count; j ++)
			{
				ArrayList al = (ArrayList) listOfList[j];
				bool fitInThis = true;
				for (int k = 0; k < al.Count && fitInThis != false; k ++)
					if (Conflict(one, (TimeDistinctItem) al[k]))
						fitInThis = false;
				if (fitInThis)
				{
					al.Add(one);
					one.DistinctPosition = j+1;
					return;
				}
			}
			ArrayList newArr = new ArrayList();
			listOfList.Add(newArr);
			newArr.Add(one);
			one.DistinctPosition = listOfList.Count;
		}
	}
}
