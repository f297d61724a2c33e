/*
 * Pairs a file name with its size, which is kept as a double.
 */
namespace Devart.Shell.Common.HttpHandler {
    public struct HttpFileInfo {
        public double Size;
        public string Name;
        public HttpFileInfo(string name, double size) {
            Name = name;
            Size = size;
        }
    }
}
