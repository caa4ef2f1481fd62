using BlogBot.Engines;

namespace BlogBot.Helpers {
	public static class EngineHelper {
		/// <summary>
		/// Returns the engine appropriate for the given blog type.
		/// </summary>
		/// <param name="blogType"></param>
		/// <returns></returns>
		public static DefaultEngine GetEngine(Enums.BlogTypes blogType) {
			// Any blog type without a case below falls back to a Tumblr engine, so a new type gets
			// Tumblr behaviour until it is added here.
			DefaultEngine engine = new TumblrEngine(); //Default
			switch (blogType) {
				case BlogBot.Enums.BlogTypes.Tumblr:
					engine = new TumblrEngine(); break;
				case BlogBot.Enums.BlogTypes.Instagram:
					engine = new InstagramEngine(); break;
				case BlogBot.Enums.BlogTypes.Flickr:
					engine = new FlickrEngine(); break;
			}
			return engine;
		}
	}
}
