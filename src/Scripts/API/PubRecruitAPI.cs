/*
 * Config row pairing an ID with Diam and Gold amounts stored as doubles.
 */
using LitJson;

public class PubRecruitAPI : APIBase
{
    public PubRecruitAPI()
    {
    }
    public int ID{ get; set; }
    public double Diam{ get; set; }
    public double Gold{ get; set; }
}
