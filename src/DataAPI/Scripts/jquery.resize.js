/* Placeholder for jquery.resize.js: the EpicCms bundle requires the file; nothing in DataAPI loads it. */
