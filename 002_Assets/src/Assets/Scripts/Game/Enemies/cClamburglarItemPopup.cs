/*
 * Shows which item the burglar just took: a coin icon or one of two star icons. The icon spins
 * about Y and flashes between default and red materials for m_TimeToShowFor seconds, then hides.
 * Awake caches each icon's renderer and starting material, and SetRed later swaps between those
 * and the red ones. ShowPopup restarts the display, Update animates it only while time remains,
 * and HidePopup clears it.
 */
using UnityEngine;

public class cClamburglarItemPopup : MonoBehaviour
{
	private void Awake()
	{
		this.m_Currency_Renderer = this.m_Currency.GetComponent<Renderer>();
		this.m_Star_1_Renderer = this.m_Star_1.GetComponent<Renderer>();
		this.m_Star_2_Renderer = this.m_Star_2.GetComponent<Renderer>();
		// Renderer.material returns the renderer's own instance, and that is what SetRed restores.
		this.m_Currency_DefaultMaterial = this.m_Currency_Renderer.material;
		this.m_Star_1_DefaultMaterial = this.m_Star_1_Renderer.material;
		this.m_Star_2_DefaultMaterial = this.m_Star_2_Renderer.material;
	}

	private void OnEnable()
	{
		this.HidePopup();
	}

	private void Update()
	{
		// The popup timer stays at or below zero after expiring, so nothing animates until
		// ShowPopup runs again.
		if (this.m_PopupTime > 0f)
		{
			this.m_PopupTime -= Time.deltaTime;
			if (this.m_PopupTime <= 0f)
			{
				this.HidePopup();
			}
			this.m_fFlashTimer += Time.deltaTime;
			if (this.m_fFlashTimer >= this.m_FlashTime)
			{
				// Subtracting the period instead of zeroing it keeps flashes evenly spaced despite
				// frame jitter. With a period of 0.2, a timer at 0.23 carries 0.03 forward.
				this.m_fFlashTimer -= this.m_FlashTime;
				if (this.m_bRed)
				{
					this.SetRed(false);
				}
				else
				{
					this.SetRed(true);
				}
			}
			// Only the Y angle advances; X and Z are forced to zero each frame.
			this.m_StolenHolder.transform.localEulerAngles = new Vector3(0f, this.m_StolenHolder.transform.localEulerAngles.y + this.m_RotationSpeed * Time.deltaTime, 0f);
		}
	}

	public void ShowPopup(cClamburglarItemPopup.eItemPopup popup)
	{
		// Exactly one icon is enabled. Showing again while visible restarts the duration and
		// begins unflashed.
		this.m_Currency.SetActive(popup == cClamburglarItemPopup.eItemPopup.POPUP_CURRENCY);
		this.m_Star_1.SetActive(popup == cClamburglarItemPopup.eItemPopup.POPUP_STAR_1);
		this.m_Star_2.SetActive(popup == cClamburglarItemPopup.eItemPopup.POPUP_STAR_2);
		this.m_PopupTime = this.m_TimeToShowFor;
		this.m_fFlashTimer = 0f;
		this.SetRed(false);
	}

	public void HidePopup()
	{
		this.m_Currency.SetActive(false);
		this.m_Star_1.SetActive(false);
		this.m_Star_2.SetActive(false);
		// Resetting the rotation makes the next popup start from its default facing.
		this.m_StolenHolder.transform.localEulerAngles = Vector3.zero;
	}

	private void SetRed(bool bRed)
	{
		this.m_bRed = bRed;
		if (bRed)
		{
			// All three renderers are swapped, including hidden ones, so every icon matches
			// m_bRed.
			this.m_Currency_Renderer.material = this.m_Currency_RedMaterial;
			this.m_Star_1_Renderer.material = this.m_Star_1_RedMaterial;
			this.m_Star_2_Renderer.material = this.m_Star_2_RedMaterial;
			return;
		}
		this.m_Currency_Renderer.material = this.m_Currency_DefaultMaterial;
		this.m_Star_1_Renderer.material = this.m_Star_1_DefaultMaterial;
		this.m_Star_2_Renderer.material = this.m_Star_2_DefaultMaterial;
	}

	public GameObject m_StolenHolder;

	public GameObject m_Currency;

	public GameObject m_Star_1;

	public GameObject m_Star_2;

	public Material m_Currency_RedMaterial;

	public Material m_Star_1_RedMaterial;

	public Material m_Star_2_RedMaterial;

	public float m_TimeToShowFor;

	public float m_FlashTime;

	/// <summary>
	/// Degrees per second about Y.
	/// </summary>
	public float m_RotationSpeed = 360f;

	private float m_PopupTime;

	private float m_fFlashTimer;

	private bool m_bRed;

	private Renderer m_Currency_Renderer;

	private Renderer m_Star_1_Renderer;

	private Renderer m_Star_2_Renderer;

	private Material m_Currency_DefaultMaterial;

	private Material m_Star_1_DefaultMaterial;

	private Material m_Star_2_DefaultMaterial;

	public enum eItemPopup
	{
		POPUP_CURRENCY,
		POPUP_STAR_1,
		POPUP_STAR_2
	}
}
