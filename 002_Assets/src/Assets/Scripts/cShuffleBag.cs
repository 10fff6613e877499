using System.Collections.Generic;
using System;

/// <summary>
/// This class is generalized shuffle bag structure. 
/// </summary>
/// <typeparam name="T">Type of element in shuffle bag</typeparam>
public class cShuffleBag<T>
{
	//--------------------------------------------------------------------------------------------------------------
	// elements to use in the shuffle-algorithm
	private int m_Cursor;
	/// <summary>
	/// Indices 0 to m_Cursor are still in the bag for this round; those above it are already drawn.
	/// </summary>
	private List<T> m_Elements = new List<T>();
	private System.Random m_Random;
	
	//--------------------------------------------------------------------------------------------------------------
	private bool m_bFinished;

	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Constructor of shuffle bag
	/// </summary>
	public cShuffleBag()
	{
		// use date as seed (no persistance of sequence)
		string SeedString = DateTime.Now.ToString();
		// DateTime.Now.ToString has whole-second resolution, so bags made within the same second
		// get the same seed and sequence.
		m_Random = new System.Random(SeedString.GetHashCode());
	}
	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Adds an value using to fill shuffle bag &amp; updates cursor position
	/// </summary>
	/// <param name='value'>
	/// to be added
	/// </param>
	public void Add(T value)
	{
		m_Elements.Add(value);
		// Adding restarts the round: already drawn elements become drawable again.
		m_Cursor = m_Elements.Count - 1; // put cursor at last element
	}
	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Adds an value using to fill shuffle bag several times &amp; updates cursor position
	/// </summary>
	/// <param name='value'>
	/// to be added
	/// </param>
	/// <param name='count'>
	/// number of times to add 
	/// </param>
	public void Add(T value, int count)
	{
		// A count of zero or less adds nothing but still restarts the round.
		while(count-- > 0)
		{
			m_Elements.Add(value);
		}
		
		m_Cursor = m_Elements.Count - 1; // put cursor at last element
	}
	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets next sequential value in shuffle bag
	/// </summary>
	/// <returns>
	/// value
	/// </returns>
	public T GetNext()
	{
		// nothing to pick from an empty bag
		if(m_Elements.Count == 0)
		{
			// An empty bag gives default(T) and does not mark the bag finished.
			return default(T);
		}
		
		// item at 0 is returned, when cursor runs down
		if(m_Cursor<1)
		{
			// we know that
			m_bFinished = true;
			
			// we start over
			m_Cursor = m_Elements.Count-1;
			return m_Elements[0];
		}
		
		// pick an element
		int currentPosition = m_Random.Next(0,m_Cursor+1);
		T value = m_Elements[currentPosition];
		
		// swap pick element at current cursor postion
		m_Elements[currentPosition] = m_Elements[m_Cursor];
		m_Elements[m_Cursor] = value;
		
		// move cursor
		m_Cursor--;
		
		return value;
	}
	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// removing all elements from shuffle bag
	/// </summary>
	public void Clear()
	{
		m_Elements.Clear();
		m_Cursor = 0;
		m_bFinished = false;

	}
	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// algorithm went once through all elements ^^^
	/// </summary>
	public bool HasFinished()
	{
		// Stays true after the first full round until Clear.
		return m_bFinished;
	}
	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the number of elements.
	/// </summary>
	/// <returns>
	/// The number of elements.
	/// </returns>
	public int GetNumberOfElements()
	{
		return m_Elements.Count;
	}
	
	//--------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the unused items.
	/// </summary>
	/// <param name='unusedItems'>
	/// Unused items.
	/// </param>
	public void GetUnusedItems (ref Dictionary<T, int> unusedItems)
	{
		// The passed dictionary is emptied first. Duplicates from Add(value, count) are counted.
		unusedItems.Clear();
		// After Clear the cursor is 0 with no elements, so Min makes the start -1 and the loop is
		// skipped.
		for(int i = Math.Min(m_Cursor, m_Elements.Count-1); i >= 0; --i) 
		{
			if(unusedItems.ContainsKey(m_Elements[i]) == true) 
			{
				unusedItems[m_Elements[i]]++;
			} 
			else 
			{
				unusedItems.Add(m_Elements[i], 1);
			}
		}
	}
} //^^^eof
