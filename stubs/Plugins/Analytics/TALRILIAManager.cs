// A plain stand-in for the TALRILIA tracker, the same AppsFlyer-style tracker as XCTManager under another name: events are logged.

public class TALRILIAManager : XCTManager
{
    public static new TALRILIAManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
