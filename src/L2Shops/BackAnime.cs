/*
 * Gives positions for two panels that slide horizontally when a shop screen opens or closes,
 * picked by direction and a frame count. The constructor fixes start points, end points and a
 * per-frame x step for each slide. Each getter holds the start point for negative frames and the
 * end point past a cutoff (20 frames in, 60 out). In between, it adds the step times the frame
 * count to the start x.
 */
using UnityEngine;

namespace L2Shops {
    public class BackAnime {
        private Vector3 main_in_st, main_in_end;
        private float main_in_frame;
        private Vector3 main_out_st, main_out_end;
        private float main_out_frame;
        private Vector3 sub_in_st, sub_in_end;
        private float sub_in_frame;
        private Vector3 sub_out_st, sub_out_end;
        private float sub_out_frame;
        private Vector3 char_in_st, char_in_end;
        private float char_in_frame;
        private Vector3 char_out_st, char_out_end;
        private float char_out_frame;

        /// <summary>
        /// Each outgoing start equals the matching incoming end. The frame values are x offsets per
        /// frame, not durations, and are negative for leftward motion.
        /// </summary>
        public BackAnime() {
            main_in_st = new Vector3(660f, 0, 0);
            main_in_end = new Vector3(260f, 0, 0);
            main_in_frame = -20f;
            main_out_st = new Vector3(260f, 0, 0);
            main_out_end = new Vector3(660f, 0, 0);
            main_out_frame = 6f;

            sub_in_st = new Vector3(-680f, -163f, 0);
            sub_in_end = new Vector3(-156, -163f, 0);
            sub_in_frame = 26;
            sub_out_st = new Vector3(-156, -163f, 0);
            sub_out_end = new Vector3(-680f, -163f, 0);
            sub_out_frame = -8f;
        }

        public Vector3 getMainPostion(SHOPIO io, int frame) {
            Vector3 position = Vector3.zero;
            if (io == SHOPIO.shopIn) {
                if (frame < 0) {
                    position = main_in_st;
                } else if (frame > 20) {
                    position = main_in_end;
                } else {
                    // Only x is stepped, so y and z stay zero from Vector3.zero. For example,
                    // frame 10 gives 660 + (-20 × 10) = 460.
                    position.x = main_in_st.x + (main_in_frame * frame);
                }
            } else {
                if (frame < 0) {
                    position = main_out_st;
                } else if (frame > 60) {
                    position = main_out_end;
                } else {
                    position.x = main_out_st.x + (main_out_frame * frame);
                }
            }
            return position;
        }

        public Vector3 getSubPostion(SHOPIO io, int frame) {
            Vector3 position = Vector3.zero;
            if (io == SHOPIO.shopIn) {
                if (frame < 0) {
                    position = sub_in_st;
                } else if (frame > 20) {
                    position = sub_in_end;
                } else {
                    // The start point is copied first so that y keeps -163 while x moves. For
                    // example, frame 10 gives -680 + 26 × 10 = -420.
                    position = sub_in_st;
                    position.x = sub_in_st.x + (sub_in_frame * frame);
                }
            } else {
                if (frame < 0) {
                    position = sub_out_st;
                } else if (frame > 60) {
                    position = sub_out_end;
                } else {
                    position = sub_out_st;
                    // Frame 10 moves x left from -156 to -156 + (-8 × 10) = -236.
                    position.x = sub_out_st.x + (sub_out_frame * frame);
                }
            }
            return position;
        }
    }
}
