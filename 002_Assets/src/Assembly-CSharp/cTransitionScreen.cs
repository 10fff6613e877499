using UnityEngine;
using UnityEngine.UI;

public class cTransitionScreen : cScreenInitialiser
{
    public Animator     m_AnimController;
    public Image        m_BorderMask;   //Display material that we need to dynamically mask 
    public RectTransform m_AnimatedTransform; //The transform we're animating that lets us get the dynamic mask

    private bool m_TransitionedOut = false;
    private bool m_Triggered = false;

    private void Awake()
    {
        cMasterManager.GetInstance().m_TransitionScreen = this;
    }

    public override void OnEnable()
    {
        if (m_bInitialised == true)
        {
            m_TransitionedOut = false;
            m_Triggered = false;
        }
        base.OnEnable();
    }

    void Update()
    {
        //When we've white'ed out, start the transition off and switch screens.
        if (m_TransitionedOut)
        {
            if (m_Triggered == false)
            {
                m_AnimController.SetTrigger("TransitionOut");
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCREEN_TRANSITION_OUT, 0.25f, true);
                m_Triggered = true;
            }
            else if (m_AnimController.GetCurrentAnimatorStateInfo(0).IsName("LlamaTransition_Out") == true)
            {
                if (m_AnimController.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TRANSITION_SCREEN);
            }
        }
        else
        {
            if (m_AnimController.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                System.GC.Collect();
                BeginTransitionOut();
            }
        }
    }

    public void BeginTransitionOut()
    {
        cMasterManager.GetInstance().m_GameManager.ContinueFromTransition();
        m_TransitionedOut = true;
    }


    private void LateUpdate()
    {
        //We obtain the world corners
        Camera cam = cMasterManager.GetInstance().m_UIManager.m_UICamera;
        Vector3[] corners = new Vector3[4];
        m_AnimatedTransform.GetWorldCorners(corners);

        //Then for each corner we have in world space, we convert it into Viewport spacing.
        for (int i = 0; i < 4; ++i)
        {
            corners[i] = cam.WorldToViewportPoint(corners[i]);
        }

        //Gets the cutout shader in order to set the min and max viewport points of the mask being created.
        Material mat = m_BorderMask.material;
        float pixelToUVXCoords = 1.0f / cam.pixelWidth;
        float pixelToUVYCoords = 1.0f / cam.pixelHeight;
        mat.SetFloat("_CutoutXMin", corners[0].x + pixelToUVXCoords); //Bottom left
        mat.SetFloat("_CutoutYMin", corners[0].y + pixelToUVYCoords);
        mat.SetFloat("_CutoutXMax", corners[2].x - pixelToUVXCoords); //Top right
        mat.SetFloat("_CutoutYMax", corners[2].y - pixelToUVYCoords);
    }

}
