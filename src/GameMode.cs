// The world buttons start Normal; GameSettings.Save names the same mode Standard.
public enum GameMode { Normal, Classic, Standard = Normal }
