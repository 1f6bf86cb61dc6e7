// Which quest dialog is shown: its introduction, its progress or its completion.
public enum SVQuestDialogType
{
    Intro = 0,
    Progress = 1,
    Complete = 2,
}
