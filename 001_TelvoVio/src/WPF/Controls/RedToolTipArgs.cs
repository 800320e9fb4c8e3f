/*
 * Event arguments carrying one settable Height value, which defaults to zero.
 */
using System;

namespace WPF.Controls
{
	public class RedToolTipArgs : EventArgs
	{
		public double Height{get;set;}

		public RedToolTipArgs()
		{
		}
	}
}
