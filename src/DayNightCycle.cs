/*
 * Drives a sun light, skybox tint, fog and ambient color from an in-game clock. The clock is a
 * DateTime read from PlayerPrefs in Start and advanced by OnTick, and the gameTime setter keeps
 * the seconds-since-midnight field in step with it. SetDayLength turns the day fraction into dawn
 * and sunset times centered on noon, and updateSun maps the current seconds between them to a sun
 * angle, intensity and color.
 */
using System;
using UnityEngine;

public class DayNightCycle : MonoBehaviour {
    public bool automaticallyTick = true;

    public long startTicks;
    /// <summary>
    /// At 60, one real second advances the clock one game minute.
    /// </summary>
    public int gameSecondsPerRealSecond = 60;

    /// <summary>
    /// Fraction of the 24 hours that has sunlight; it only takes effect through SetDayLength.
    /// </summary>
    public float lengthOfDay = 0.5f;
    public Light sunlight;
    public float max_sunlight = 0.6f;
    public Color[] sunlightColors;
    public float max_moonlight = 0.2f;
    public Color[] moonlightColors;

    public Color dayAmbient = new Color(0.4f, 0.4f, 0.4f, 255);
    public Color nightAmbient = new Color(0.2f, 0.2f, 0.2f, 255);
    public Color dayFog;
    public Color nightFog;

    // seconds from midnight in the game.
    float seconds;
    // day percent always runs 0-1 from 0-1;
    float day_percent;
    float half_day_length_percent;
    float seconds_in_day = (60 * 60 * 24);
    float seconds_of_sunlight;
    float seconds_of_night;
    float dawn;
    float sunset;

    float intended_sun_angle;

	public GUIText timeDisplay;

    System.DateTime _gameTime;
    public System.DateTime gameTime
    {
        get
        {
            return _gameTime;
        }
        set
        {
            _gameTime = value;
            // Each assignment recomputes seconds from the time of day alone, so the date part
            // never affects lighting.
            seconds = gameTime.Hour*60*60;
            seconds += gameTime.Minute*60;
            seconds += gameTime.Second;
        }
    }

    public bool modifySkybox = true;

    // Use this for initialization
	void Start () {
        if (enabled)
        {
            // The stored string is parsed as DateTime ticks.
            string startTicksString = PlayerPrefs.GetString("currentTime", "1000");
            gameTime = new DateTime(Int64.Parse(startTicksString));
            SetDayLength(lengthOfDay);
            // A zero-length tick applies lighting for the loaded time before the first frame.
            OnTick(0.0f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (automaticallyTick)
            OnTick(Time.deltaTime);
    }

    public void OnTick(float deltaTime)
    {
        gameTime = gameTime.AddSeconds(deltaTime * gameSecondsPerRealSecond);
        if (seconds >= seconds_in_day)
        {
            seconds -= seconds_in_day;
        }

        updateSun();

        if (timeDisplay)
            timeDisplay.text = new DateTime(gameTime.Ticks).ToLongDateString() + "\n" + new DateTime(gameTime.Ticks).ToLongTimeString();
    }

    void SetDayLength(float length)
    {
        lengthOfDay = length;
        half_day_length_percent = lengthOfDay / 2.0f;
        seconds_of_sunlight = seconds_in_day * lengthOfDay;
        seconds_of_night = seconds_in_day * (1.0f - lengthOfDay);
        // Example: length 0.5 gives half 0.25, 43200 seconds of sunlight, dawn at 21600 (06:00)
        // and sunset at 64800 (18:00).
        dawn = seconds_in_day * (0.5f - half_day_length_percent);
        sunset = seconds_in_day * (0.5f + half_day_length_percent);
    }

    void updateSun()
    {
        float intended_sunlight = 0.0f;
        Color sunlightColor = Color.black;

        // Outside daylight these zeros stay, so at night the sun has angle 0, zero intensity and
        // black color.
        day_percent = 0.0f;
        intended_sun_angle = 0.0f;
        // during the day
        if (seconds > dawn && seconds < sunset)
        {
            float sunlight_seconds = seconds - dawn;

            day_percent = (sunlight_seconds / seconds_of_sunlight);

            intended_sun_angle = Mathf.Lerp(0.0f, 180.0f, day_percent);
            // Intensity ramps up over the first quarter of daylight and down over the last
            // quarter; at day_percent 0.125 the base is 0.5, giving 0.3 with the default max of
            // 0.6.
            float intended_sunlight_base = (day_percent * 4f);

            // day starting, mid day, day ending
            if (day_percent > 0.5) intended_sunlight_base = ((1.0f - day_percent) * 4f);

            intended_sunlight = Mathf.Lerp(0, max_sunlight, Mathf.Min(intended_sunlight_base, 1.0f));

            if (sunlightColors.Length > 1)
            {
                // gives us a timespan that this color should be between. 
                float colorLengthOfTime = seconds_of_sunlight / (sunlightColors.Length - 1);

                int colorIndex = (int)Mathf.Floor(sunlight_seconds / colorLengthOfTime);
                float remainder = sunlight_seconds - (colorIndex * colorLengthOfTime);
                float colorTimePercentage = remainder / colorLengthOfTime;
                sunlightColor = Color.Lerp(sunlightColors[colorIndex], sunlightColors[colorIndex + 1], colorTimePercentage);
            }
            else if (sunlightColors.Length == 1)
            {
                sunlightColor = sunlightColors[0];
            }
        }
        sunlight.transform.eulerAngles = new Vector3(intended_sun_angle, 45.0f, 0.0f);
        sunlight.intensity = intended_sunlight;
        sunlight.color = sunlightColor;

        Color SkyboxNight = new Color(0,0,0,0);
        Color SkyboxDay = Color.white;
        if(modifySkybox)
        {
            RenderSettings.skybox.SetColor("_Tint", Color.Lerp(SkyboxNight, SkyboxDay, intended_sunlight));
            RenderSettings.skybox.SetColor("_Color", Color.Lerp(SkyboxNight, SkyboxDay, intended_sunlight));
        }
        // The 0.2 offset keeps fog and ambient 20% toward the day colors at night; Color.Lerp
        // clamps t, so intensity 0.8 or more gives the full day color.
        RenderSettings.fogColor = Color.Lerp(nightFog, dayFog, intended_sunlight + 0.2f);
        RenderSettings.ambientLight = Color.Lerp(nightAmbient, dayAmbient, intended_sunlight + 0.2f);
    }
}
