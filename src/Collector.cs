using System.Collections.Generic;

// Pula klocków: zwolnione klocki czekają, osobno dla każdej wartości, na ponowne użycie
public class Collector {

	public delegate KlocekLogic Create (int value);

	public delegate void Release (KlocekLogic klocek);

	public delegate void Reuse (KlocekLogic klocek, int value);

	// Zwolnione klocki, indeks to wartość minus najniższa wartość
	private Stack<KlocekLogic>[] kept;

	private int lowestValue;

	private Create create;

	private Release onRelease;

	private Reuse reuse;

	public Collector (int kinds, int capacity, int lowestValue, Create create, Release release, Reuse reuse) {
		kept = new Stack<KlocekLogic>[kinds];
		for (int i=0; i<kinds; i++) {
			kept[i] = new Stack<KlocekLogic> (capacity);
		}
		this.lowestValue = lowestValue;
		this.create = create;
		this.onRelease = release;
		this.reuse = reuse;
	}

	// A kept block of that value, readied through reuse, or else a new one
	public KlocekLogic allocate (int value) {
		Stack<KlocekLogic> pool = kept[value - lowestValue];
		if (pool.Count == 0) {
			return create (value);
		}
		KlocekLogic klocek = pool.Pop ();
		reuse (klocek, value);
		return klocek;
	}

	public void release (int value, KlocekLogic klocek) {
		onRelease (klocek);
		kept[value - lowestValue].Push (klocek);
	}
}
