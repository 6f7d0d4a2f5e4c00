/*
 * Tracks a heat value that dashing, moving, shooting and reloading add to. Once heat passes
 * maxHeat it locks into overheat for overheatDowntime seconds; during that time heat falls
 * linearly to zero and AddHeat is ignored. Otherwise heat decays at heatDropRate. It mirrors heat
 * on a bar and drives the vignette once heat is above 50.
 */
using UnityEngine;

public class Overheat : MonoBehaviour
{
    public PlayerData Data;
    public HealthBar heatBar;
    public float Heat;
    public bool IsOverheat;
    private float flashValue;

    float overheatTime;
    void Start()
    {
        Heat = 0;
        heatBar.SetMaxHeath(Data.maxHeat);
        heatBar.SetHealth(Heat);
    }

    void Update()
    {
        overheatTime -= Time.deltaTime;
        if (Heat > Data.maxHeat && !IsOverheat)
        {
            IsOverheat = true;
            overheatTime = Data.overheatDowntime;
        }

        if(IsOverheat)
        {
            // Heat is set linearly from the time remaining. For example, with a downtime of 2,
            // maxHeat 100 and 0.5 s left, it shows 25.
            Heat = (overheatTime / Data.overheatDowntime) * Data.maxHeat;
            heatBar.SetHealth(Heat);
        }else
        {
            if(Heat > 0)
            {
                Heat -= Data.heatDropRate * Time.deltaTime;
                heatBar.SetHealth(Heat);
            }
        }

        if (IsOverheat && overheatTime < 0f)
        {
            IsOverheat = false;
        }

        // Above 50, heat maps to a flash strength, so heat 75 gives 0.1.
        if(Heat>50f)
        flashValue = Heat.Map(50, 100, 0f, 0.2f);
        else
        {
            flashValue = 0;
        }
        // Intensity is only pushed when it is positive.
        if(flashValue>0)
        VignetteFlash.Instance.SetIntensity(flashValue);
    }

    public void AddHeat(float h)
    {
        if (!IsOverheat)
        {
            Heat += h;
            heatBar.SetHealth(Heat);
        }
    }
}
