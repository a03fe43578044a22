/// <summary>
/// One frame of the device user's input, sent to the server over UDP; the arrays are created
/// with the packet, so the writers only fill them.
/// </summary>
[System.Serializable]
public class DratelinNet_UDP_GlobalUserInput_Packet
{
    public string _id;
    public string event_name;
    public string data_type;
    public float ZNo;
    public float SNo;
    public float SeqNo;
    public float PkgNo;
    public float PkgSz;
    public float[] KB_HV = new float[2];
    public float[] Mouse = new float[2];
    public float[] pos = new float[3];
    public float[] rot = new float[3];
    public float[] abilities = new float[4];
}
