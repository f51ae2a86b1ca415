/*
 * Keeps Piggy objects grouped into a fixed number of equal bands stacked inside one rectangle.
 * InitializeWithNoOfStallsAndStallRect must run first, because it creates the per-stall lists that
 * adding, counting, locating and sorting all use. Clear empties the inner lists and also the outer
 * list, so the manager must be initialized again before reuse.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BennyBarn
{
	public class StallManager
	{
		
		private int noOfStalls;
		
		private List< List<Piggy> > stallObjects;
		
		private Rect stallRect;
		
		public StallManager()
		{
		
		}
		
		public void InitializeWithNoOfStallsAndStallRect( int stalls, Rect stallRect )
		{
			this.noOfStalls = stalls;
			this.stallRect = new Rect( stallRect );
			this.stallObjects = new List< List< Piggy > >();
			for ( int i = 0; i < this.noOfStalls; i ++ )
			{
				this.stallObjects.Add( new List< Piggy >() );
			}
		}
		
		public int NoOfObjects()
		{
			int count = 0;
			
			foreach ( List<Piggy> stall in this.stallObjects )
			{
				count += stall.Count;
			}
			
			return count;
		}
		
		public void AddStallObjectToStall( Piggy obj, int stall )
		{
			if ( stall >= this.noOfStalls )
			{
				return;
			}
			
			// The stall index must already be below the count from initialization.
			this.stallObjects[ stall ].Add( obj );
		}
		
		/// <summary>
		/// The rect height is split evenly: height 300 with 3 stalls gives bands of 100 starting at
		/// rect y, 100 higher and 200 higher. The point's y is negated before testing, and -1 means
		/// no band contains it.
		/// </summary>
		public int GetStallForLocation( Vector2 location )
		{
			float stallHeight = 0;
			stallHeight = this.stallRect.height / this.noOfStalls;
			
			location.y *= -1f;
			
			for ( int i = 0; i < this.noOfStalls; i++ )
			{
				Rect stall = new Rect( this.stallRect.x, this.stallRect.y + ( i * stallHeight ), this.stallRect.width, stallHeight );
				
				if ( stall.Contains( location ) )
				{
					return i;
				}
			}
			
			return -1;
		}
		
		public void ArrangeObjects()
		{
			foreach ( List<Piggy> stall in this.stallObjects )
			{
				stall.Sort( ( x, y ) => { 
					// The negated comparison sorts each stall by descending local y, highest
					// object first.
					return -x.transform.localPosition.y.CompareTo( y.transform.localPosition.y );
				} );
			}
		}
		
		public List< List<Piggy> > GetStalls()
		{
			// Returns the internal lists themselves, so changes by callers affect this manager.
			return this.stallObjects;
		}
		
		public void Clear()
		{
			List< List< Piggy > >.Enumerator enumerator = this.stallObjects.GetEnumerator();
			
			while( enumerator.MoveNext() )
			{
				enumerator.Current.Clear();
			}
			
			this.stallObjects.Clear();
		}
		
	}
}
