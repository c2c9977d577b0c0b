namespace MissionPlanner.HIL
{
    //
    // 摘要:
    //     旋转方向
    public enum Rotation
    {
        //
        // 摘要:
        //     无旋转
        ROTATION_NONE = 0,
        //
        // 摘要:
        //     偏航45度
        ROTATION_YAW_45 = 1,
        //
        // 摘要:
        //     偏航90度
        ROTATION_YAW_90 = 2,
        //
        // 摘要:
        //     偏航135度
        ROTATION_YAW_135 = 3,
        //
        // 摘要:
        //     偏航180度
        ROTATION_YAW_180 = 4,
        //
        // 摘要:
        //     偏航225度
        ROTATION_YAW_225 = 5,
        //
        // 摘要:
        //     偏航270度
        ROTATION_YAW_270 = 6,
        //
        // 摘要:
        //     偏航315度
        ROTATION_YAW_315 = 7,
        //
        // 摘要:
        //     翻滚180度
        ROTATION_ROLL_180 = 8,
        //
        // 摘要:
        //     翻滚180度偏航45度
        ROTATION_ROLL_180_YAW_45 = 9,
        //
        // 摘要:
        //     翻滚180度偏航90度
        ROTATION_ROLL_180_YAW_90 = 10,
        //
        // 摘要:
        //     翻滚180度偏航135度
        ROTATION_ROLL_180_YAW_135 = 11,
        //
        // 摘要:
        //     俯仰180度
        ROTATION_PITCH_180 = 12,
        //
        // 摘要:
        //     翻滚180度偏航225度
        ROTATION_ROLL_180_YAW_225 = 13,
        //
        // 摘要:
        //     翻滚180度偏航270度
        ROTATION_ROLL_180_YAW_270 = 14,
        //
        // 摘要:
        //     翻滚180度偏航315度
        ROTATION_ROLL_180_YAW_315 = 15,
        //
        // 摘要:
        //     翻滚90度
        ROTATION_ROLL_90 = 16,
        //
        // 摘要:
        //     翻滚90度偏航45度
        ROTATION_ROLL_90_YAW_45 = 17,
        //
        //摘要:
        //         翻滚90度偏航90度
        ROTATION_ROLL_90_YAW_90 = 18,
        //
        // 摘要:
        //     翻滚90度偏航135度
        ROTATION_ROLL_90_YAW_135 = 19,
        //
        // 摘要:
        //     翻滚270度
        ROTATION_ROLL_270 = 20,
        //
        // 摘要:
        //     翻滚270度偏航45度
        ROTATION_ROLL_270_YAW_45 = 21,
        //
        //摘要:
        //         翻滚270度偏航90度
        ROTATION_ROLL_270_YAW_90 = 22,
        //
        // 摘要:
        //     翻滚270度偏航135度
        ROTATION_ROLL_270_YAW_135 = 23,
        //
        // 摘要:
        //     俯仰90度
        ROTATION_PITCH_90 = 24,
        //
        // 摘要:
        //     俯仰270度
        ROTATION_PITCH_270 = 25,
        //
        // 摘要:
        //     无
        ROTATION_MAX = 26
    }
}
