/*
 * Draws a two-point LineRenderer between this object and an attach node in each LateUpdate, and
 * hides it when no node is set. OnEnable clears the node, so SetAttachNode must be called again
 * after every enable. The chain distance, times m_ImageLengthScale, is passed to the material's
 * _ChainLength.
 */
using UnityEngine;

public class cMirrorBallChain : MonoBehaviour
{
	public bool m_AttachedToHand = false;
	[HideInInspector]
	public float m_ImageLengthScale = 1.0f;

	LineRenderer m_LineRenderer;
	Transform m_AttachNode;

	void Awake()
	{
		m_LineRenderer = GetComponent<LineRenderer>();
	}

	void OnEnable()
	{
		m_AttachNode = null;
	}

	public void SetAttachNode(Transform attachNode)
	{
		m_AttachNode = attachNode;
	}

	void LateUpdate()
	{
		if (m_AttachNode != null)
		{
			m_LineRenderer.enabled = true;
			// m_AttachedToHand only swaps which end is point 0. The measured distance is the same
			// either way.
			if (m_AttachedToHand)
			{
				m_LineRenderer.SetPosition(1, transform.position);
				m_LineRenderer.SetPosition(0, m_AttachNode.position);
			}
			else
			{
				m_LineRenderer.SetPosition(0, transform.position);
				m_LineRenderer.SetPosition(1, m_AttachNode.position);
			}

			float distance = Vector3.Distance(transform.position, m_AttachNode.position);
			m_LineRenderer.material.SetFloat("_ChainLength", distance * m_ImageLengthScale);
		}
		else
		{
			m_LineRenderer.enabled = false;
			m_LineRenderer.SetPosition(0, transform.position);
			m_LineRenderer.SetPosition(1, transform.position);
		}
	}

}
