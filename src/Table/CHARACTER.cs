/*
 * Holds one character row, built from an ordered array of column values. DataManager caches these
 * rows by ID and can look them up by RESOURCE.
 */
using UnityEngine;
using System;

namespace Table
{
	[System.Serializable]
	public class CHARACTER
	{
		public readonly int ID;
		public readonly string NAME_KR;
		public readonly int TYPE_CHARACTER;
		public readonly int DEFAULT;
		public readonly int weapon;
		public readonly int OPEN_ITEM;
		public readonly int OPEN_AMOUNT;
		public readonly int SIZE_X;
		public readonly int SIZE_Y;
		public readonly string RESOURCE;
		/// <summary>
		/// Unlike the other fields, EFF_DEAD is not readonly, so it can be changed after
		/// construction.
		/// </summary>
		public string EFF_DEAD;
		public readonly string SOUND_HIT;
		public readonly string SOUND_DEAD;
		public readonly int TYPE_DEAD;

		/// <summary>
		/// Reads the columns by fixed position, 0 through 13, and passing fewer than 14 values
		/// throws IndexOutOfRangeException. Convert turns a null value into 0 for numeric fields
		/// and into an empty string for text fields.
		/// </summary>
		public CHARACTER( params object[] obj )
		{
			this.ID = Convert.ToInt32( obj[0] );
			this.NAME_KR = Convert.ToString( obj[1] );
			this.TYPE_CHARACTER = Convert.ToInt32( obj[2] );
			this.DEFAULT = Convert.ToInt32( obj[3] );
			this.weapon = Convert.ToInt32( obj[4] );
			this.OPEN_ITEM = Convert.ToInt32( obj[5] );
			this.OPEN_AMOUNT = Convert.ToInt32( obj[6] );
			this.SIZE_X = Convert.ToInt32( obj[7] );
			this.SIZE_Y = Convert.ToInt32( obj[8] );
			this.RESOURCE = Convert.ToString( obj[9] );
			this.EFF_DEAD = Convert.ToString( obj[10] );
			this.SOUND_HIT = Convert.ToString( obj[11] );
			this.SOUND_DEAD = Convert.ToString( obj[12] );
			this.TYPE_DEAD = Convert.ToInt32( obj[13] );
		}
	}
}
