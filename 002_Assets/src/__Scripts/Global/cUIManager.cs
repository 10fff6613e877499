using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Handles all the Unity UI creation, display and addition
public class cUIManager : MonoBehaviour
{
    // Path to where all the UI prefabs are located
    public string m_UIPrefabsFolder;

    // Materials for some UI elements
    public Material m_DefaultImageMaterial;

    // Main camera for the UI
    public Camera m_UICamera;
    [HideInInspector] public cResultsScreen m_ResultsScreen;

    // All the UI pages we can manage
    private Dictionary<cPage.ePage, cPage> m_Pages = new Dictionary<cPage.ePage, cPage>();

    // List of text that can be refreshed
    private Dictionary<cTextUpdater.eText, cTextUpdater> m_TextToUpdate = new Dictionary<cTextUpdater.eText, cTextUpdater>();

    // List of pages
    private List<cPage> m_PageList = new List<cPage>();

    // List of text to refresh
    private List<cTextUpdater> m_TextToRefresh = new List<cTextUpdater>();

    // Setup references
    void Awake()
    {
        // Cache ref
        cMasterManager.GetInstance().m_UIManager = this;

        // Instantiate all the UI prefabs that are in the prefabs folder. We do this because the game works
        // with many canvases and is more convenient to set it up like this than to do it manually
        GameObject[] allPrefabs = Resources.LoadAll<GameObject>(m_UIPrefabsFolder);
        for (int i = 0; i < allPrefabs.Length; ++i)
        {
            // Create
            GameObject newPrefab = Instantiate(allPrefabs[i]);

            // Make sure they are set to active, if they were set as inactive on the editor then Find() would not find them!
            newPrefab.SetActive(true);
        }

        // Sort the page list by page type so we have a deterministic order when we try to find them
        m_PageList.Sort((x, y) => x.GetComponent<cPage>().m_Page.CompareTo(y.GetComponent<cPage>().m_Page));

        // Sort the page in transform to have them all in order
        for (int i = 0; i < m_PageList.Count; ++i)
        {
            // Ensure the parent is nil first, else the unparenting won't happen
            m_PageList[i].transform.SetParent(null, false);

            // Parent new
            m_PageList[i].transform.SetParent(this.gameObject.transform, false);
        }
    }

    // Show the specified page by calling it's function
    public void ShowPage(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            m_Pages[page].Show();
        }
    }

    // Hide the specified page by calling it's function
    public void HidePage(cPage.ePage page, bool bInstant = false)
    {
        if (m_Pages.ContainsKey(page))
        {
            m_Pages[page].Hide(bInstant);
        }
    }

    // Returns the specified page
    public cPage GetPage(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page];
        }

        return null;
    }

    // Returns whether the page is active or not
    public bool IsPageActive(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page].IsPageActive();
        }

        return false;
    }

    // Returns how many times the page has been shown
    public int GetPageShownCount(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page].GetShownCount();
        }

        return 0;
    }

    // Registers a new page in the UI Manager
    public void RegisterPage(cPage.ePage page, cPage pageObject)
    {
        // Add if it doesn't exist
        if (m_Pages.ContainsKey(page) == false)
        {
            // Parent page
            pageObject.transform.SetParent(this.gameObject.transform, false);

            // Register into our page list
            m_Pages.Add(page, pageObject);
            m_PageList.Add(pageObject);
        }
        else
        {
            Debug.Log("Tring to add page " + page + " twice");
        }
    }

    // Registers new text for the UI Manager
    public void RegisterText(cTextUpdater.eText text, cTextUpdater textUpdater)
    {
        m_TextToUpdate.Add(text, textUpdater);
    }

    // Updates text directly
    public void UpdateText(cTextUpdater.eText text, string value)
    {
        if (m_TextToUpdate.ContainsKey(text))
        {
            m_TextToUpdate[text].UpdateText(value);
        }
    }

    // Returns whether the UI Manager is currently performing a transition in/out
    public bool IsTransitioning()
    {
        for (int i = 0; i < m_PageList.Count; ++i)
        {
            if (m_PageList[i].IsInTransition())
            {
                return true;
            }
        }

        return false;
    }

    // Gets the animator for the specified page
    public Animator TryGetPageAnimator(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page].GetAnimator();
        }

        return null;
    }
    public cPage TryGetPage(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page];
        }

        return null;
    }

    // Registers a text updater that needs to be refreshed when a page comes into the screen
    public void RegisterTextToRefresh(cTextUpdater textUpdater)
    {
        // Add to the list
        m_TextToRefresh.Add(textUpdater);
    }

    // Refreshes all the text in the game that needs updating when a page is shown
    public void RefreshText()
    {
        // Go over each text to refresh
        for (int i = 0, nCount = m_TextToRefresh.Count; i < nCount; ++i)
        {
            m_TextToRefresh[i].Update();
        }
    }
}
