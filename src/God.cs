/// <summary>
/// The order matches PantheonGodShopArea; the values are saved, so only append new gods.
/// </summary>
public enum God {
	Zeus,
	Hermes,
	Aphrodite,
	Apollo,
	Ares,
	Artemis,
	Athena,
	Demeter,
	Dionysus,
	Hades,
	Poseidon,
	Hephaestus
}
