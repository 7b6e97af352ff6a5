using UnityEngine;
#if UNITY_IPHONE
#endif

#if UNITY_ANDROID
using UnityEngine.Analytics;
#endif

public class AdjustManager : MonoBehaviour
{

    static AdjustManager m_instance;

    /******************
	* VARIABLES
	*******************/

    [SerializeField] private bool m_isDebug = true;

    public bool isDebug
    {
        get { return m_isDebug; }
    }

    [SerializeField] private string m_appToken = "";
    public string appToken
    {
        get { return m_appToken; }
    }

    [SerializeField] private string m_appSecret = "";
	public string appSecret
	{
		get { return m_appSecret; }
		set { m_appSecret = value;}
	}

    private int m_secretVariable1 = -1;

    public int secretVariable1
    {
		get { return m_secretVariable1; }
		set { m_secretVariable1 = value;}
    }

	private int m_secretVariable2 = -1;

    public int secretVariable2
    {
		get { return m_secretVariable2; }
		set { m_secretVariable2 = value;}
	}

	private int m_secretVariable3 = -1;

    public int secretVariable3
    {
		get { return m_secretVariable3; }
		set { m_secretVariable3 = value;}
	}

	private int m_secretVariable4 = -1;

    public int secretVariable4
    {
		get { return m_secretVariable4; }
		set { m_secretVariable4 = value;}
	}

	private int m_secretVariable5 = -1;

    public int secretVariable5
    {
		get { return m_secretVariable5; }
		set { m_secretVariable5 = value;}
	}

    /******************
	* OVERRIDES
	*******************/

    void Awake()
    {
        if(m_instance == null)
        {
            m_instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this);
        }
    }
}
