/*
 * Keeps per-level progress in a JSON file under persistentDataPath and answers queries about it.
 * Each level is an entry named L1, L2 and so on, holding a progress status (1 marks it unlocked)
 * and a star count; level n is stored at index n-1 of mainObject.Level_Info. Start builds or loads
 * the file, each setter rewrites the whole file at once, and Update recomputes the star and
 * unlocked totals every frame by scanning all levels. GameManager.Instance.TotalLevel sets the
 * level count, so it must be available when Start runs.
 */
using System.IO;
using UnityEngine;

public class Level_json_manager : MonoBehaviour
    {
        public static Level_json_manager Instance;
        public MainObjectData_JsonUtility mainObject;
        public InnerObjectData_JsonUtility innerObject;

        string jsonString;
        public int numberOfStars;
        public int numberOfUnlockedLevels;


        /// <summary>
        /// Staging list that is turned into the Level_Info array before saving.
        /// </summary>
        private System.Collections.Generic.List<InnerObjectData_JsonUtility> objectList = new System.Collections.Generic.List<InnerObjectData_JsonUtility>();

        /// <summary>
        /// Only builds an entry; nothing is stored or saved until the caller puts it into
        /// Level_Info.
        /// </summary>
        public InnerObjectData_JsonUtility createSubObject(string Level_Name, int Level_Progress_Status, int Level_Star_Taken)
        {
            InnerObjectData_JsonUtility newObjectSave = new InnerObjectData_JsonUtility()
            {
                Level_Name = Level_Name,
                Level_Progress_Status = Level_Progress_Status,
                Level_Star_Number = Level_Star_Taken,
            };
            return newObjectSave;
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            } 
            else
            {
                if (Instance != this)
                {
                    Destroy(gameObject);
                }
            }
            DontDestroyOnLoad(gameObject);
        }

        private void OnEnable()
        {
        }

        private void Start()
        {
            CreateLevelInfoJson();
        }

        private void Update()
        {
            // Both totals read every level each frame, so Level_Info must already hold TotalLevel
            // entries when Start finishes.
            numberOfStars = GetTotalNumberOfStars();
            numberOfUnlockedLevels = GetNumberOfLevelUnlocked();
        }

        public void CreateLevelInfoJson()
        {
            bool levelUnlockOne = false;
            // On first run the file is seeded from the PlayerPrefs star counts stored under
            // Level1, Level2 and so on.
            if (!File.Exists(Application.persistentDataPath + "/Level_Info.json"))
            {
                for (int i = 1; i <= GameManager.Instance.TotalLevel; i++)
                {
                    string levelName = "L" + i;
                    int starNumber = PlayerPrefs.GetInt("Level" + i.ToString());
                    int progressStatus = 0;

                    // if current level star is greater than 0, then this level FINISHED, and next level is unlocked;
                    // if current level star is equal to 0, then we didnt click this level, set next level to be unlocked

                    if (starNumber > 0)
                    {
                        progressStatus = 1;
                    } else if (starNumber == 0 && !levelUnlockOne)
                    {
                        // Only the first zero-star level gets unlocked: stars 3, 2, 0, 0 give
                        // statuses 1, 1, 1, 0.
                        levelUnlockOne = true;
                        progressStatus = 1;
                    }
                    objectList.Add(createSubObject(levelName, progressStatus, starNumber));
                }

                mainObject.Level_Info = objectList.ToArray();
                jsonString = JsonUtility.ToJson(mainObject);
                File.WriteAllText(Application.persistentDataPath + "/Level_Info.json", jsonString);
            }

            else
            {
                jsonString = File.ReadAllText(Application.persistentDataPath + "/Level_Info.json");
                mainObject = JsonUtility.FromJson<MainObjectData_JsonUtility>(jsonString);

                // A file with fewer entries than TotalLevel is extended, with old entries keeping
                // their status and stars and new ones starting locked with 0 stars; a file with as
                // many entries or more is used as it is.
                if (mainObject.Level_Info.Length < GameManager.Instance.TotalLevel)
                {
                    // This section are used for expanding new levels for existed users.
                    // This occurs after event when you add new levels in GameManager.
                    for (int i = 1; i <= GameManager.Instance.TotalLevel; i++)
                    {
                        string levelName = "L" + i;

                        if (i <= mainObject.Level_Info.Length)
                        {
                            // Reads from the loaded array, which still holds the old entries while
                            // the new list is built.
                            int starTaken = GetLevelStarTaken(i);
                            objectList.Add(createSubObject(levelName, GetLevelProgressStatus(i), starTaken));
                        }
                        else
                        {
                            objectList.Add(createSubObject(levelName, 0, 0));
                        }
                    }

                    mainObject.Level_Info = objectList.ToArray();
                    jsonString = JsonUtility.ToJson(mainObject);
                    File.WriteAllText(Application.persistentDataPath + "/Level_Info.json", jsonString);
                }
            }

            // Level 1 is forced unlocked on every start, which also rewrites the file; level 301
            // is unlocked once level 300 is, so this needs at least 300 entries, and 301 in that
            // case.
            SetLevelProgressStatus(1, 1);
            if (GetLevelProgressStatus(300) == 1)
            {
                SetLevelProgressStatus(301, 1);
            }
        }

        public int GetLevelProgressStatus(int levelNumber)
        {
            // levelNumber is 1-based, so 0 or a number past the array length throws
            // IndexOutOfRangeException.
            return mainObject.Level_Info[levelNumber - 1].Level_Progress_Status;
        }

        /// <summary>
        /// Each call serializes and writes the whole file, so unlockAllLevels writes it TotalLevel
        /// times.
        /// </summary>
        public void SetLevelProgressStatus(int levelNumber, int ProgressStatus)
        {
            mainObject.Level_Info[levelNumber - 1].Level_Progress_Status = ProgressStatus;
            jsonString = JsonUtility.ToJson(mainObject);
            File.WriteAllText(Application.persistentDataPath + "/Level_Info.json", jsonString);
        }

        public int GetLevelStarTaken(int levelNumber)
        {
            return mainObject.Level_Info[levelNumber - 1].Level_Star_Number;
        }

        public void SetLevelStarTaken(int levelNumber, int numberOfStar)
        {
            mainObject.Level_Info[levelNumber - 1].Level_Star_Number = numberOfStar;
            jsonString = JsonUtility.ToJson(mainObject);
            File.WriteAllText(Application.persistentDataPath + "/Level_Info.json", jsonString);
        }

        /// <summary>
        /// Sums the status values instead of counting entries, so the result equals the unlocked
        /// count only while statuses are 0 or 1.
        /// </summary>
        public int GetNumberOfLevelUnlocked()
        {
            int sum = 0;
            for (int i = 1; i <= GameManager.Instance.TotalLevel; i ++)
            {
                sum += GetLevelProgressStatus(i);
            }
            return sum;
        }

        /// <summary>
        /// A level counts as passed when it has at least one star, whatever its status.
        /// </summary>
        public int GetNumberOfLevelPassed()
        {
            int sum = 0;
            for (int i = 1; i <= GameManager.Instance.TotalLevel; i++)
            {
                if (GetLevelStarTaken(i) > 0)
                {
                    sum++;
                }
            }
            return sum;
        }

        /// <summary>
        /// Both bounds are inclusive and 1-based: 1 to 10 checks ten levels.
        /// </summary>
        public int GetNumberOfLevelPassedRange(int lowerLevelNumber, int higherLevelNumber)
        {
            int sum = 0;
            for (int i = lowerLevelNumber; i <= higherLevelNumber; i++)
            {
                if (GetLevelStarTaken(i) > 0)
                {
                    sum++;
                }
            }
            return sum;
        }

        public int GetNumberOfStarsRange(int lowerLevelNumber, int higherLevelNumber)
        {
            int sum = 0;
            for (int i = lowerLevelNumber; i <= higherLevelNumber; i++)
            {
                sum += GetLevelStarTaken(i);
            }
            return sum;
        }

        public int GetTotalNumberOfStars()
        {
            int sum = 0;
            for (int i = 1; i <= GameManager.Instance.TotalLevel; i++)
            {
                sum += GetLevelStarTaken(i);
            }
            return sum;
        }

        public void unlockAllLevels()
        {
            for (int i = 1; i <= GameManager.Instance.TotalLevel; i++)
            {
                SetLevelProgressStatus(i, 1);
            }
        }

        /// <summary>
        /// Sets every entry, level 1 included, to status 0 and 0 stars and saves; level 1 is
        /// unlocked again only by CreateLevelInfoJson.
        /// </summary>
        public void ResetAllLevels()
        {
            objectList.Clear();
            for (int i = 1; i <= GameManager.Instance.TotalLevel; i++)
            {
                string levelName = "L" + i;
                objectList.Add(createSubObject(levelName, 0, 0));
            }

            mainObject.Level_Info = objectList.ToArray();
            jsonString = JsonUtility.ToJson(mainObject);
            File.WriteAllText(Application.persistentDataPath + "/Level_Info.json", jsonString);
        }
    }
