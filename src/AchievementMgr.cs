// 업적 도전 상태
public class AchievementMgr
{
    public bool IsChallenging;
}
