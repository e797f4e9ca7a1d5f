/*
 * Holds one leaderboard entry, filled one named field at a time by PopulateObject from string key
 * and value pairs, and turns its car id and country into Unity assets on demand. SetCarModelName
 * maps a car name to its position in MainScript.nomesCarrosBD, and that number picks the texture,
 * model and icon paths. The flag, texture and model are each loaded through Resources.Load on
 * first request and then reused for the life of the object. The icon is loaded again on every
 * call. A car id of -1 marks an entry with no car, and all three car getters return null for it.
 */
using System;
using UnityEngine;

public class Record
{
    /// <summary>
    /// Text fields keep the value exactly as PopulateObject received it, with no parsing or
    /// checking.
    /// </summary>
    private string mDateInsert;

    private string mHourInsert;

    /// <summary>
    /// Filled from the "best_lap" field, so the score is a lap time kept as the text it arrived as.
    /// </summary>
    private string mScore;

    private string mName;

    private string mCarModelName;

    private int mCarId;

    /// <summary>
    /// Engine and chassis ids feed the speed, handling and grip sliders in RecordViewer.
    /// </summary>
    private int mEngineId;

    private int mChassiId;

    /// <summary>
    /// Used by RecordViewer both as a slider input and as the wheel type passed to the displayed
    /// car.
    /// </summary>
    private int mTireId;

    /// <summary>
    /// Kept as text; RecordViewer parses it to an integer to choose the ordinal suffix.
    /// </summary>
    private string mPosition;

    private bool mPlayer;

    /// <summary>
    /// Only checked for being non-empty; the flag itself is loaded from the code passed to
    /// GetCountryTexture.
    /// </summary>
    private string mCountry;

    /// <summary>
    /// This field and the two after it are caches; null means not loaded yet or not found, and in
    /// both cases the next call tries the load again.
    /// </summary>
    private Texture2D mCountryTexture;

    private Texture2D mCarTexture;

    private GameObject mCarGameObject;

    public Record()
    {
        // -1 means no car, so the texture, model and icon getters skip loading and return null
        // until a real id is set.
        mCarId = -1;
    }

    public String GetDateInsert()
    {
        return mDateInsert;
    }

    public void SetDateInsert(String mDateInsert)
    {
        this.mDateInsert = mDateInsert;
    }

    public void SetHourInsert(String mHourInsert)
    {
        this.mHourInsert = mHourInsert;
    }

    public String GetHourInsert()
    {
        return mHourInsert;
    }

    public String GetScore()
    {
        return mScore;
    }

    public void SetScore(String mScore)
    {
        this.mScore = mScore;
    }

    public String GetName()
    {
        return mName;
    }

    public void SetName(String mName)
    {
        this.mName = mName;
    }

    public String GetCarModelName()
    {
        return mCarModelName;
    }

    public void SetCarModelName(String mCarModelName)
    {
        this.mCarModelName = mCarModelName;

        // i is declared outside the loop so its final value survives: with entries "a", "b", "c",
        // the name "b" stops the loop at 1, while a name with no exact, case-sensitive match runs
        // the loop to its end and stores 3, the array length.
        int i = 0;
        for (i = 0; i < MainScript.nomesCarrosBD.Length; i++)
        {
            if (MainScript.nomesCarrosBD[i].Equals(mCarModelName)) break;
        }

        SetCarId(i);
    }

    public int GetCarId()
    {
        return mCarId;
    }

    /// <summary>
    /// Setting an id does not clear the cached texture or model, so those stay as first loaded if
    /// the id changes afterwards.
    /// </summary>
    public void SetCarId(int mCarId)
    {
        this.mCarId = mCarId;
    }

    public int GetEngineId()
    {
        return mEngineId;
    }

    public void SetEngineId(int mEngineId)
    {
        this.mEngineId = mEngineId;
    }

    public int GetChassiId()
    {
        return mChassiId;
    }

    public void SetChassiId(int mChassiId)
    {
        this.mChassiId = mChassiId;
    }

    public int GetTireId()
    {
        return mTireId;
    }

    public void SetTireId(int mTireId)
    {
        this.mTireId = mTireId;
    }

    public String GetPosition()
    {
        return mPosition;
    }

    public void SetPosition(String mPosition)
    {
        this.mPosition = mPosition;
    }

    public bool IsPlayer()
    {
        return mPlayer;
    }

    public void SetPlayer(bool mPlayer)
    {
        this.mPlayer = mPlayer;
    }

    public String GetCountry()
    {
        return mCountry;
    }

    public Texture2D GetCountryTexture(String countryCode)
    {
        // Loads only when a code is given, nothing is cached yet and the stored country is
        // non-empty; once a flag is cached, later calls return it whatever code they pass.
        if (countryCode != null && mCountryTexture == null && mCountry != null && !mCountry.Equals(String.Empty))
        {
            countryCode = countryCode.ToLower();
            // Resources.Load returns null when no asset exists at that path, which leaves the
            // cache empty so a later call retries.
            mCountryTexture = (Texture2D)Resources.Load(countryCode, typeof(Texture2D));
        }
        return mCountryTexture;
    }

    public Texture2D GetCarTexture(String device)
    {
        // Loads only while nothing is cached and an id is set; ids above 11 fall to the default
        // case and return null.
        if (mCarTexture == null && mCarId >= 0)
        {
            switch (mCarId)
            {
                case 0:
                    // device is appended with no separator, so device "_x" gives the path
                    // "cars/Texture/orient_x"; after the first successful load, later device
                    // values are ignored.
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/orient" + device, typeof(Texture2D));
                    break;
                case 1:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/luxe" + device, typeof(Texture2D));
                    break;
                case 2:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/trotter" + device, typeof(Texture2D));
                    break;
                case 3:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/snake" + device, typeof(Texture2D));
                    break;
                case 4:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/speedX" + device, typeof(Texture2D));
                    break;
                case 5:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/stealth" + device, typeof(Texture2D));
                    break;
                case 6:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/daytona" + device, typeof(Texture2D));
                    break;
                case 7:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/formula" + device, typeof(Texture2D));
                    break;
                case 8:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/champion" + device, typeof(Texture2D));
                    break;
                case 9:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/cadilac" + device, typeof(Texture2D));
                    break;
                case 10:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/dodge" + device, typeof(Texture2D));
                    break;
                case 11:
                    mCarTexture = (Texture2D)Resources.Load("cars/Texture/ford" + device, typeof(Texture2D));
                    break;
                default:
                    break;
            }
        }

        return mCarTexture;
    }

    public GameObject GetCarGameObject()
    {
        // Same caching rule as GetCarTexture; the result is the loaded asset itself, which a
        // caller must instantiate to place it in a scene.
        if (mCarGameObject == null && mCarId >= 0)
        {
            switch (mCarId)
            {
                case 0:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/orientMODEL", typeof(GameObject));
                    break;
                case 1:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/luxeMODEL", typeof(GameObject));
                    break;
                case 2:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/trotterMODEL", typeof(GameObject));
                    break;
                case 3:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/snakeMODEL", typeof(GameObject));
                    break;
                case 4:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/speedXMODEL", typeof(GameObject));
                    break;
                case 5:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/stealthMODEL", typeof(GameObject));
                    break;
                case 6:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/daytonaMODEL", typeof(GameObject));
                    break;
                case 7:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/formulaMODEL", typeof(GameObject));
                    break;
                case 8:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/championMODEL", typeof(GameObject));
                    break;
                case 9:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/cadilacMODEL", typeof(GameObject));
                    break;
                case 10:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/dodgeMODEL", typeof(GameObject));
                    break;
                case 11:
                    mCarGameObject = (GameObject)Resources.Load("cars/Model/fordMODEL", typeof(GameObject));
                    break;
                default:
                    break;
            }
        }

        return mCarGameObject;
    }

    /// <summary>
    /// Unlike GetCarGameObject, this reloads on every call, into a local, so the icon never takes
    /// the cached car model's place. The id order here differs from the model and texture order,
    /// and it includes id 12.
    /// </summary>
    public GameObject GetCarIconeGameObject()
    {
        GameObject icone = null;
        // Ids below 0 or above 12 match no case, so the method returns null for them.
        if (mCarId >= 0)
        {
            switch (mCarId)
            {
                case 0:
                    icone = (GameObject)Resources.Load("icones carros/icone orient", typeof(GameObject));
                    break;
                case 1:
                    icone = (GameObject)Resources.Load("icones carros/icone trotter", typeof(GameObject));
                    break;
                case 2:
                    icone = (GameObject)Resources.Load("icones carros/icone luxe", typeof(GameObject));
                    break;
                case 3:
                    icone = (GameObject)Resources.Load("icones carros/icone snake", typeof(GameObject));
                    break;
                case 4:
                    icone = (GameObject)Resources.Load("icones carros/icone speedX", typeof(GameObject));
                    break;
                case 5:
                    icone = (GameObject)Resources.Load("icones carros/icone stealth", typeof(GameObject));
                    break;
                case 6:
                    icone = (GameObject)Resources.Load("icones carros/icone daytona", typeof(GameObject));
                    break;
                case 7:
                    icone = (GameObject)Resources.Load("icones carros/icone champion", typeof(GameObject));
                    break;
                case 8:
                    icone = (GameObject)Resources.Load("icones carros/icone formula", typeof(GameObject));
                    break;
                case 9:
                    icone = (GameObject)Resources.Load("icones carros/icone rita", typeof(GameObject));
                    break;
                case 10:
                    icone = (GameObject)Resources.Load("icones carros/icone fort", typeof(GameObject));
                    break;
                case 11:
                    icone = (GameObject)Resources.Load("icones carros/icone lee", typeof(GameObject));
                    break;
                case 12:
                    icone = (GameObject)Resources.Load("icones carros/icone maranello", typeof(GameObject));
                    break;
                default:
                    break;
            }
        }

        return icone;
    }

    public void SetCountry(String mCountry)
    {
        this.mCountry = mCountry;
    }

    /// <summary>
    /// Routes one field by its exact, case-sensitive key. Keys not listed are ignored, and each
    /// call sets at most one value, so a whole record takes one call per field.
    /// </summary>
    public void PopulateObject(String field, String value)
    {
        if (field.Equals("position"))
        {
            this.SetPosition(value);
        }
        if (field.Equals("car_name"))
        {
            // Also sets the car id from the name, so when both "car_name" and "car_id" arrive,
            // whichever is applied last decides the id.
            this.SetCarModelName(value);
        }
        if (field.Equals("car_id"))
        {
            // int.Parse throws FormatException for non-numeric text, here and for the other id
            // fields and "player".
            this.SetCarId(int.Parse(value));
        }
        if (field.Equals("name"))
        {
            this.SetName(value);
        }
        if (field.Equals("best_lap"))
        {
            this.SetScore(value);
        }
        if (field.Equals("date_insert"))
        {
            this.SetDateInsert(value);
        }
        if (field.Equals("hour_insert"))
        {
            this.SetHourInsert(value);
        }
        if (field.Equals("engine_id"))
        {
            this.SetEngineId(int.Parse(value));
        }
        if (field.Equals("chassi_id"))
        {
            this.SetChassiId(int.Parse(value));
        }
        if (field.Equals("tire_id"))
        {
            this.SetTireId(int.Parse(value));
        }
        if (field.Equals("country"))
        {
            this.SetCountry(value);
        }
        if (field.Equals("player"))
        {

            // Only the value 1 marks the player's own entry; any other number, such as 0 or 2,
            // clears the flag.
            if (int.Parse(value) == 1)
            {
                this.SetPlayer(true);
            }
            else
            {
                this.SetPlayer(false);
            }
        }
    }
}
