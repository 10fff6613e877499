using UnityEngine;

public class cOnlineChecker : MonoBehaviour
{
	//--------------------------------------------------------------------------------------------------------------
	public enum eState
	{
		NONE,
		TESTING,
		CONNECTED,
		NOT_CONNECTED,
	} //^^^

	//--------------------------------------------------------------------------------------------------------------
	public enum eTestingState
	{
		NONE,
		INITIATED,
		REACHED_WARNING_THRESHOLD,
		REACHED_ERROR_THRESHOLD,
		NEGATIVE_RESPONSE,
	} //^^^
	
	//--------------------------------------------------------------------------------------------------------------
	// get states
	public eState State
	{
		get{return m_State;}
	} //^^^
	public eTestingState TestingState
	{
		get{return m_TestingState;}
	} //^^^

	// permissions
	private const bool allowCarrierDataNetwork = true;
	
	// ping variables
	private const string pingAddress = "8.8.8.8"; // Google Public DNS server.
	private const float warningTime = 2.5f;
	private const float errorTime = 30.0f;
	private Ping ping;
	private float pingStartTime;

	//--------------------------------------------------------------------------------------------------------------
	// state informations
	private eState m_State;
	private eTestingState m_TestingState;


	//--------------------------------------------------------------------------------------------------------------
	public void RequestNewCheck()
	{
		if(m_State != eState.TESTING || m_TestingState != eTestingState.INITIATED)
		{
			StartCheck();
		}
	} //^^^
	
	//--------------------------------------------------------------------------------------------------------------
	void Awake()
	{
		// initial
		m_State = eState.NONE;
		m_TestingState = eTestingState.NONE;
		
		// refer
		cMasterManager.GetInstance().m_OnlineChecker = this;
	} //^^^
	
	//--------------------------------------------------------------------------------------------------------------
	void Start()
	{
		StartCheck();
	}
	
	//--------------------------------------------------------------------------------------------------------------
	void Update()
	{
		// check on ping-state
		if(ping != null)
		{
			// get elapsed time
			float elapsedTime = Time.time - pingStartTime;
			
			// remember if we keep testing
			bool eraseTest = true;
			if(ping.isDone)
			{
				// check if the ping was successful
				if(ping.time >= 0)
				{
					// ping was successful
					m_TestingState = eTestingState.NONE;
					InternetAvailable(ping.time, elapsedTime);
				} //^^^
				else
				{
					// negative response, maybe the server is currently down for maintenance
					m_TestingState = eTestingState.NEGATIVE_RESPONSE;
					InternetIsNotAvailable(elapsedTime);
				} //^^^
			} //^^^
			else if(elapsedTime >= errorTime)
			{
				// not done and taking to long
				m_TestingState = eTestingState.REACHED_ERROR_THRESHOLD;
				InternetIsNotAvailable(elapsedTime);
			} //^^^
			else
			{
				// test still running
				eraseTest = false;
				
				// check for warning state
				if(elapsedTime >= warningTime)
				{
					m_TestingState = eTestingState.REACHED_WARNING_THRESHOLD;
				} //^^^
			} //^^^
			
			// test done or failed?
			if(eraseTest)
				ping = null;
		} //^^^
	} //^^^

	//--------------------------------------------------------------------------------------------------------------
	// Change connection state ^^^
	private void StartCheck()
	{
		// initial
		m_State = eState.TESTING;
		m_TestingState = eTestingState.NONE;
		
		// do we even think we have connection?
		if(isInternetPossiblyAvailable())
		{
			// start ping
			ping = new Ping(pingAddress);
			pingStartTime = Time.time;
			
			// testing
			m_TestingState = eTestingState.INITIATED;
		} //^^^
		else
		{
			// as well done -- no internet
			InternetIsNotAvailable(0.0f);
			m_State = eState.NOT_CONNECTED;
		} //^^^
	} //^^^
	
	//--------------------------------------------------------------------------------------------------------------
	// Helpers ^^^
	public bool isInternetPossiblyAvailable()
	{
		// What does Unity *think* our current net status is
		switch(Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return allowCarrierDataNetwork;
		} //^^^
		
		return false;
	} //^^^

	//--------------------------------------------------------------------------------------------------------------
	// Connection state changes ^^^
	private void InternetIsNotAvailable(float elapsedTime)
	{
		string msg = "No Internet :(";
		if(m_TestingState != eTestingState.NONE)
		{
			msg = string.Format("{0}   ; after {1} s", msg, elapsedTime);
		} //^^^
		Debug.Log(msg);
		
		// state update
		m_State = eState.NOT_CONNECTED;
	} //^^^
	
	//--------------------------------------------------------------------------------------------------------------
	private void InternetAvailable(int pingTime, float elapsedTime)
	{
		// Internet is availlable
		string msg = string.Format("Internet is available! ;)   ; ping {0} after {1} s", pingTime, elapsedTime);
		Debug.Log(msg);
		
		m_State = eState.CONNECTED;
	} //^^^
} //^^^eof
