/*
 * Stores the attached init component on the master manager's shared instance during Awake.
 */
using UnityEngine;

public class cUpsightReferencer : MonoBehaviour
{
	//--------------------------------------------------------------------------------------------------------------
	void Awake()
	{
		cMasterManager.GetInstance().m_UpsightInitObject = this.GetComponent<UpsightInit>();

	} //^^^
} //^^^eof
