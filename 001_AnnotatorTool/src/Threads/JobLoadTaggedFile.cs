/*
 * A job that loads a tagged file into a grid and then builds the grid. Both fields must be set
 * before Job runs, or it throws.
 */
using System;

namespace AnnotatorTool.Threads
{
    class JobLoadTaggedFile : Manufakturzysta.Threads.AbstractJob
    {
        public AGrid agrid = null;
        public String taggedFileName = null;

        public override void Job()
        {
            if (agrid == null)
                throw new Exception("AGrid in JobLoadTaggedFile not set");
            if (taggedFileName == null)
                throw new Exception("TaggedFileName in JobLoadTaggedFile not set");

            agrid.LoadTaggedFile(taggedFileName);
            agrid.CreateTheGrid();
        }
    }
}
