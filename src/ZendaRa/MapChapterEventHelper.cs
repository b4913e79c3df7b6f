/*
 * Event arguments carrying one integer id, settable after construction and overridable.
 */
using UnityEngine;
using System;
using ZendaRa;

namespace ZendaRa
{
	public class MapChapterEventHelper : EventArgs
	{
		public MapChapterEventHelper(int id)
		{
			Id=id;
		}
		
		public virtual int Id
		{
			get;set;
		}
	}
}
