/*
 * Callback signature that takes a single path string and returns nothing.
 */
namespace PriraTor.Core.Documents.Renderers;

public delegate void ThumbnailReadyDelegate(string path);
