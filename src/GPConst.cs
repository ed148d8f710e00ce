/// <summary>
/// Holds 26 achievement id strings as compile-time constants. Each value is ACHIEVEMENT_ID_
/// followed by the field name after its achievement_ prefix, upper-cased, so achievement_zeus holds
/// ACHIEVEMENT_ID_ZEUS. The class is static and has no state or methods, so it serves only as a
/// naming point for these strings. Because the members are const, the C# compiler copies each value
/// into every using assembly at build time. After a value here changes, other assemblies keep the
/// old text until they are rebuilt.
/// </summary>
public static class GPConst
{
	public const string achievement_bunny_buddy = "ACHIEVEMENT_ID_BUNNY_BUDDY";

	public const string achievement_take_a_look_around = "ACHIEVEMENT_ID_TAKE_A_LOOK_AROUND";

	public const string achievement_jolly_roger = "ACHIEVEMENT_ID_JOLLY_ROGER";

	public const string achievement_sand_king = "ACHIEVEMENT_ID_SAND_KING";

	public const string achievement_happy_end = "ACHIEVEMENT_ID_HAPPY_END";

	public const string achievement_crocodile_rock = "ACHIEVEMENT_ID_CROCODILE_ROCK";

	public const string achievement_star_master = "ACHIEVEMENT_ID_STAR_MASTER";

	public const string achievement_smash_n_splash = "ACHIEVEMENT_ID_SMASH_N_SPLASH";

	public const string achievement_thunderstruck = "ACHIEVEMENT_ID_THUNDERSTRUCK";

	public const string achievement_pyromancer = "ACHIEVEMENT_ID_PYROMANCER";

	public const string achievement_feel_the_might = "ACHIEVEMENT_ID_FEEL_THE_MIGHT";

	public const string achievement_gold_digger = "ACHIEVEMENT_ID_GOLD_DIGGER";

	public const string achievement_zeus = "ACHIEVEMENT_ID_ZEUS";

	public const string achievement_no_more_parasites = "ACHIEVEMENT_ID_NO_MORE_PARASITES";

	public const string achievement_hot_hot_hot = "ACHIEVEMENT_ID_HOT_HOT_HOT";

	public const string achievement_wet_bugs = "ACHIEVEMENT_ID_WET_BUGS";

	public const string achievement_nessie_best_friend = "ACHIEVEMENT_ID_NESSIE_BEST_FRIEND";

	public const string achievement_mighty_spirit = "ACHIEVEMENT_ID_MIGHTY_SPIRIT";

	public const string achievement_first_steps = "ACHIEVEMENT_ID_FIRST_STEPS";

	public const string achievement_mushroomer = "ACHIEVEMENT_ID_MUSHROOMER";

	public const string achievement_relic_hunter = "ACHIEVEMENT_ID_RELIC_HUNTER";

	public const string achievement_monkey_business = "ACHIEVEMENT_ID_MONKEY_BUSINESS";

	public const string achievement_accuracy_and_precision = "ACHIEVEMENT_ID_ACCURACY_AND_PRECISION";

	public const string achievement_one_two_three = "ACHIEVEMENT_ID_ONE_TWO_THREE";

	public const string achievement_power_overwhelming = "ACHIEVEMENT_ID_POWER_OVERWHELMING";

	public const string achievement_lucky_spender = "ACHIEVEMENT_ID_LUCKY_SPENDER";
}
