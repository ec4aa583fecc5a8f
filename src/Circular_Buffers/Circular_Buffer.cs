/*
 * Two ring buffers of 256 slots, one for bytes and one for strings. Each has a byte head index
 * where StoreElement writes and a byte tail index where GetElement reads. Both indices step by one
 * and wrap from 255 to 0 through unchecked byte arithmetic, so no modulo is needed. Equal indices
 * mean nothing is left to read. No store is refused, so 256 stores without a read bring head back
 * onto tail and the buffer looks empty again.
 */
namespace Circular_Buffers
{
    public class CircularByteBuffer
    {
        /// <summary>
        /// One slot for each value a byte index can take, so every index stays in range.
        /// </summary>
        private   const ushort BUF_SIZE = 256;

        private   byte          _headIdx { get; set; }

        private   byte          _tailIdx { get; set; }

        private   byte[]        _element;

        public    CircularByteBuffer()        //   constructor
        {
                 _element = new byte[BUF_SIZE];
                 _headIdx = 0;
                 _tailIdx = 0;
        }   //   end of constructor

        public    byte          HEAD
        {
            get {
                  return _headIdx;
                }
        }

        public    byte          TAIL
        {
            get {
                  return _tailIdx;
                }
        }

        public    bool BufferIsProcessed()
        {
            return _headIdx == _tailIdx;
        }

        public    void FlushBuffer()
        {
            // Drops every unread element by moving the read index up to the write index.
            _tailIdx = _headIdx;
        }

        public    void StoreElement(byte value)
        {
            // Example: with head at 255 the value lands in slot 255 and head becomes 0.
            _element[_headIdx++] = value;
        }

        public    byte GetElement()
        {
            return _element[_tailIdx++];
        }

    }   // end of class CircularByteBuffer



    public class CircularStringBuffer
    {
        private   const ushort BUF_SIZE = 256;

        private   byte          _headIdx { get; set; }

        private   byte          _tailIdx { get; set; }

        private   string[]  _element;

        public    CircularStringBuffer()        //   constructor
        {
            _element = new string[BUF_SIZE];
            _headIdx = 0;
            _tailIdx = 0;
        }   //   end of constructor

        public byte HEAD
        {
            get
            {
                return _headIdx;
            }
        }

        public byte TAIL
        {
            get
            {
                return _tailIdx;
            }
        }

        public    bool BufferIsProcessed()
        {
            return _headIdx == _tailIdx;
        }

        public    void FlushBuffer()
        {
            _tailIdx = _headIdx;
        }

        public void StoreElement(string value)
        {
            _element[_headIdx++] = value;
        }

        public string GetElement()
        {
            return _element[_tailIdx++];
        }

    }   // end of class CircularStringBuffer


}
