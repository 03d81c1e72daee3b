// Only held in fields.
public enum HulkAnimationStates { }
public enum HumanAnimationStates { }
public enum EnemyAnimationStates { }
