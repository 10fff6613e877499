using UnityEngine;
using System.Collections.Generic;

public class cPriceManager : MonoBehaviour 
{
	public enum ePriceItem
	{
		PRICE_CONTINUE = 0,
	}
	
	[System.Serializable]
	public struct sContinueLevel
	{
		public int amount;
		public int cost;
	}

	public List<sContinueLevel> m_ContinueLevels = new List<sContinueLevel>();
	public int m_ContinueTopBoundary = 100;
	public int m_ContinueTopBoundaryScoreIncrement = 5;
	public int m_ContinueTopBoundaryCostIncrement = 2;

	void Awake()
	{
		// Assign instance to master manager
		cMasterManager.GetInstance().m_PriceManager = this;

		// Sort values before anything else
		m_ContinueLevels.Sort(delegate(sContinueLevel s1, sContinueLevel s2) { return s1.amount.CompareTo(s2.amount); });

		//Modify continue amounts based on our score multiplier
		int scoreMultiplier = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;
		// Boundaries are scaled once here, so the tweakables manager must be registered first.
		// Level amounts are scaled when compared instead.
		m_ContinueTopBoundary *= scoreMultiplier;
		m_ContinueTopBoundaryScoreIncrement *= scoreMultiplier;

	}

	public int GetItemPrice(ePriceItem	item)
	{
		switch(item)
		{
		case ePriceItem.PRICE_CONTINUE:
			
			int score = cMasterManager.GetInstance().m_GameManager.GetScore();
			
			// A score below the first level costs 1.
			int cost = 1; // Default to minimum cost

			//If our score is at or above our top boundary
			//take the highest pre-defined cost, plus extra per score increment to infinity.
			if(score >= m_ContinueTopBoundary)
			{
				int topCost = m_ContinueLevels[m_ContinueLevels.Count - 1].cost;
				int increment = m_ContinueTopBoundaryCostIncrement;
				// Example with multiplier 1: top cost 10, increment 2, boundary 100, step 5, score
				// 112 gives 10 + 2 + (12 / 5) * 2 = 16. This needs at least one level.
				cost = topCost + increment + ((score-m_ContinueTopBoundary) / m_ContinueTopBoundaryScoreIncrement) * increment;
			}
			else
			{
				// Select the highest cost level the score has reached
				for(int i = m_ContinueLevels.Count - 1; i >= 0; --i)
				{
					if(score >= m_ContinueLevels[i].amount*cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier)
					{
						cost = m_ContinueLevels[i].cost;
						break;
					}
				}
			}

			return cost;
		}
		return 0;
	}
}
