/*
 * Holds three unsigned settings behind paired getter and setter methods, and sets them to fixed
 * starting values on construction or on demand.
 */
namespace App.Configuration {
    internal class Settings2 {
        uint level;
        uint capacity;
        uint threshold;
        public uint Level() {
            return this.level;
        }
        public void Level(uint value) {
            this.level = value;
        }
        public uint Capacity() {
            return this.capacity;
        }
        public void Capacity(uint value) {
            this.capacity = value;
        }
        public uint Threshold() {
            return this.threshold;
        }
        public void Threshold(uint value) {
            this.threshold = value;
        }
        /// <summary>
        /// Without this call all three fields would start at zero.
        /// </summary>
        public Settings2() {
            this.ResetDefaults();
        }
        /// <summary>
        /// Writes through the setters, giving level 1, capacity 100 and threshold 100.
        /// </summary>
        public void ResetDefaults() {
            this.Level(1);
            this.Capacity(100);
            this.Threshold(100);
        }
    }
}
