using System.Threading;
using checker;

public class AIThread {
	private ISearch _Search;
	private volatile Move _Result;

	public AIThread(ISearch search) {
		_Search = search;
	}

	// Start the search on a background thread; GetResult() is null until it ends.
	public void Search(Board root) {
		_Result = null;
		Thread thread = new Thread(() => { _Result = _Search.Search(root); });
		thread.IsBackground = true;
		thread.Start();
	}

	public Move GetResult() {
		return _Result;
	}
}
