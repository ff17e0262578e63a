public static class MenuScenes { public static void MainMenu() { } public static void LevelSelect() { } public static void Settings() { } }
public static class TutorialScene { public static void Build() { } }
