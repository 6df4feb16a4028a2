/* Placeholder for jquery.grid.js: the EpicCms bundle requires the file; nothing in DataAPI loads it. */
